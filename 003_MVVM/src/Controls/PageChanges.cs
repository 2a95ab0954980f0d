/*
 * Lists the page moves: first, previous, current, next and last.
 */
namespace MVVM.Controls
{
    internal enum PageChanges
    {
        First
        ,
        Previous
        ,
        Current
        ,
        Next
        ,
        Last
    }
}
