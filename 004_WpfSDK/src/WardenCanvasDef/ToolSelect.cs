/*
 * Selects, moves and resizes canvas items. Mouse down decides the mode from hit tests, records the
 * point and captures the mouse. Each move then either drags a handle to the absolute position or
 * shifts the item by the step since the last event. Mouse up normalizes a resized item and ends
 * the drag.
 */
using System.Windows;
using System.Windows.Input;

namespace WpfSDK.WardenCanvasDef
{
    public class ToolSelect : ToolBase
    {
        enum SelectMode { None, Resize, Move };

        private SelectMode _selectMode;
        private ItemBase _selectedItem;
        private int _selectedHandle;
        private Point _lastPoint;

        public ToolSelect()
        {
        }

        public override void OnMouseDown(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Point curPos = e.GetPosition(canvas);
            _selectMode = SelectMode.None;
            System.Collections.Generic.List<ItemBase> itemBaseList = canvas._itemBaseList;
            // Handles of already selected items are tested first, so a handle that overlaps
            // another item still starts a resize; a positive MakeHitTest result is the handle
            // number.
            foreach (ItemBase item in itemBaseList)
            {
                if (item.IsSelected)
                {
                    int hr = item.MakeHitTest(curPos);
                    if (hr > 0)
                    {
                        _selectMode = SelectMode.Resize;
                        _selectedItem = item;
                        _selectedHandle = hr;

                        break;
                    }
                }
            }

            //在图形item内
            if (_selectMode == SelectMode.None)
            {
                // A result of 0 means inside an item. The first match in list order is selected
                // and moved, and any other result leaves the mode at None.
                foreach (ItemBase item in itemBaseList)
                {
                    if (item.MakeHitTest(curPos) == 0)
                    {
                        _selectMode = SelectMode.Move;
                        _selectedItem = item;
                        canvas.ItemBase_Select(item);

                        // Items that are not measures keep the non-point default and get the move
                        // cursor; point measures hide the cursor while dragged.
                        SDKDef.xxxmeasuretype xmt = SDKDef.xxxmeasuretype.polygon;//此处默认值要非点类型
                        if (item is MeasureItem)
                        {
                            xmt = ((MeasureItem)item).MeasureType;
                        }

                        if (xmt == SDKDef.xxxmeasuretype.point)
                        {
                            canvas.Cursor = Cursors.None;
                        }
                        else
                        {
                            canvas.Cursor = Cursors.SizeAll;
                        }

                        break;
                    }
                }
            }

            if (_selectMode == SelectMode.None)
            {
                canvas.ItemBase_Select(null);
            }
            else
            {
                _lastPoint = curPos;
                // Capturing keeps move and up events arriving while the pointer is outside the
                // canvas, so the drag still ends on release.
                canvas.CaptureMouse();
            }
        }

        public override void OnMouseMove(WardenCanvas canvas, MouseEventArgs e)
        {
            if (_selectMode == SelectMode.None)
            {
                return;
            }

            Point curPos = e.GetPosition(canvas);
            double xDelta = curPos.X - _lastPoint.X;
            double yDelta = curPos.Y - _lastPoint.Y;
            // The last point advances on every move, so Move gets per-event steps: going from
            // (100,100) to (105,98) shifts the item by (5,-2).
            _lastPoint = curPos;

            if (_selectMode == SelectMode.Resize)
            {
                _selectedItem.MoveHandleTo(_selectedHandle, curPos);


            }
            else if (_selectMode == SelectMode.Move)
            {
                _selectedItem.Move(xDelta, yDelta);
            }
        }

        public override void OnMouseUp(WardenCanvas canvas, MouseButtonEventArgs e)
        {
            if (_selectMode == SelectMode.Resize)
            {
                _selectedItem.Normalize();
            }

            _selectMode = SelectMode.None;
            canvas.ReleaseMouseCapture();
            canvas.Cursor = Cursors.Arrow;
        }
    }
}
