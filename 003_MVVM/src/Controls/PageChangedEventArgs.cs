/*
 * Carries the page number that the paging control reports when it changes or is about to change
 * page.
 */
using System;

namespace MVVM.Controls
{
    public class PageChangedEventArgs : EventArgs
    {
        public int Page { get; private set; }

        public PageChangedEventArgs(int page)
        {
            Page = page;
        }
    }
}
