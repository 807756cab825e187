using System;
using Quests.Enums;

namespace Statistics.Models
{
    /// <summary>
    /// Описание объекта для хранения статистики по параметрам
    /// </summary>
    [System.Serializable]
    public class StatisticEntry
    {
        /// <summary>
        ///  Значение по параметрам
        /// </summary>
        public double Total;
        
        public double Average;
        
        public int Count;
        
        public double Last;

        /// <summary>
        /// Конструктор объекта
        /// </summary>  
        public StatisticEntry(double value)
        {
            // A single sample: Count is 1 and all the values equal it.
            Total = value;
            Average = value;
            Count = 1;
            Last = value;
        }

        /// <summary>
        /// Обработчик прибовления значения по параметру
        /// </summary>
        public static StatisticEntry operator +(StatisticEntry a, StatisticEntry b)
        {
            // Changes and returns the left operand, so a stored entry is updated in place. Average
            // is recomputed from the sums: Total 10, Count 2 plus Total 5, Count 1 gives Total 15,
            // Count 3, Average 5.
            a.Total += b.Total;
            a.Count += b.Count;
            a.Average = a.Total / a.Count;
            a.Last = b.Last;
            return a;
        }
        
        /// <summary>
        /// Получение значения по ключу
        /// </summary>
        public double this[ValueKeyEnum value]
        {
            get
            {
                switch (value)
                {
                    case ValueKeyEnum.Total:   return this.Total;
                    case ValueKeyEnum.Average: return this.Average;
                    case ValueKeyEnum.Count:   return this.Count;
                    case ValueKeyEnum.Last:    return this.Last;
                    default: throw new ArgumentOutOfRangeException(nameof(value), value, null);
                }
            }
        }
    }
}
