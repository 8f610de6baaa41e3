using System;

namespace SELMELIO.HttpProxy.Context
{
    /// <summary>
    /// 请求的数据范围，结束位置不含
    /// </summary>
    class Range
    {
        /// <summary>
        /// 按请求数据和文件总长度取得范围，结束位置为0表示到文件末尾
        /// </summary>
        public Range(RequestData data, long total)
        {
            this.Total = total;
            // Clamping to total makes a start past the end give Length 0, never a negative length.
            this.Start = Math.Min(data.RangeStart, total);
            // RangeEnd is inclusive and 0 means to the end, so a request ending at byte 0 gets the
            // whole file. Total 100, start 10, end 0 gives Start 10, Length 90.
            long end = data.RangeEnd == 0 ? total - 1 : Math.Min(data.RangeEnd, total - 1);
            this.Length = Math.Max(0, end - this.Start + 1);
        }

        public long Start { get; private set; }

        public long Length { get; private set; }

        public long Total { get; private set; }

        /// <summary>
        /// Exclusive end: Start 10, Length 90 gives 100.
        /// </summary>
        public long End()
        {
            return this.Start + this.Length;
        }

        /// <summary>
        /// 不允许部分请求时，取得整个文件的范围
        /// </summary>
        public Range Normalize(bool partial)
        {
            return partial ? this : new Range(new RequestData(), this.Total);
        }
    }
}
