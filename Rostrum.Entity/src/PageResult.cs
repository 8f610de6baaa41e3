using System.Collections.Generic;

namespace Rostrum.Entity
{
    /// <summary>
    /// One page of a paged list: the records of the page and the total over all pages.
    /// </summary>
    public class PageResult<T>
    {
        public int Total { get; set; }

        public List<T> Records { get; set; }
    }
}
