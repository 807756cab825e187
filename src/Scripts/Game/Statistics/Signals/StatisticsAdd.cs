using Zenject;

namespace Statistics.Signals
{
    /// <summary>
    /// Zenject signal carrying a statistic key and a value to add.
    /// </summary>
    public class StatisticsAdd : Signal<string, double, StatisticsAdd> { }
}
