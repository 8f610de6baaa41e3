namespace SELMELIO.HttpProxy.Context
{
    /// <summary>
    /// 请求数据
    /// </summary>
    class RequestData
    {
        /// <summary>
        /// 数据的开始位置
        /// </summary>
        private long _rangeStart = 0;

        /// <summary>
        /// 数据的开始位置
        /// </summary>
        public long RangeStart
        {
            // Zero is the default when the client sends no Range header or an unparsable start, so
            // a zero start means "from the beginning".
            get { return _rangeStart; }
            set { _rangeStart = value; }
        }

        /// <summary>
        /// 数据的结束位置
        /// </summary>
        private long _rangeEnd = 0;

        /// <summary>
        /// 数据的结束位置
        /// </summary>
        public long RangeEnd
        {
            // Zero here means "to the end of the file"; CreateProxyRequest replaces it with the
            // remote length minus one.
            get { return _rangeEnd; }
            set { _rangeEnd = value; }
        }

        /// <summary>
        /// 按文件长度取得的数据范围
        /// </summary>
        public Range Range { get; set; }

        /// <summary>
        /// 请求方法
        /// </summary>
        public string Method { get; set; }
    }
}
