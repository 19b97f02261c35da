/*
 * Declares a paging contract: callers set PageSize and TotalRowCount, move with SetPage, read
 * SelectedPage, and subscribe to PageSelected.
 */
using System;
using GaldaVel.Client.CustomEvents;

namespace GaldaVel.Controls.Interfaces
{
    public interface IPaginator
    {
        void SetPage(int index);
        int PageSize { get; set; }
        int TotalRowCount { get; set; }
        int SelectedPage { get; }
        event EventHandler<PageSelectedEventArgs> PageSelected;
    }
}
