using Zenject;

namespace Statistics.Signals
{
    /// <summary>
    /// Zenject signal carrying a statistic key to increment by one.
    /// </summary>
    public class StatisticsInc : Signal<string, StatisticsInc> { }
}
