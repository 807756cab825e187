using Statistics.Models;
using Zenject;

namespace Statistics.Signals
{
    /// <summary>
    /// Zenject signal carrying a statistic key and its updated entry.
    /// </summary>
    public class StatisticEvent : Signal<string, StatisticEntry, StatisticEvent> { }
}
