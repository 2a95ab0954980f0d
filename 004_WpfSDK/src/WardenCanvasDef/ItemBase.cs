/*
 * Base for selectable, movable shapes on the canvas. Each item is its own DrawingVisual and keeps
 * its bounds in _geometryRect. It redraws through DrawData, which calls the derived DrawMeasure
 * and, while the item is selected, overlays handles. Hit testing and handle drawing both take
 * HandleCount and GetHandleCenter from the derived class and number handles from 1, so the handles
 * drawn are the ones that can be hit. Changing IsSelected triggers a redraw.
 */
using MVVM;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid;

namespace WpfSDK.WardenCanvasDef
{
    public abstract class ItemBase : DrawingVisual, INotifyPropertyChanged
    {
        protected readonly WardenCanvas _canvas;

        // 当前的D2D对象
        protected readonly WardenCanvasD2D _canvasD2D;

        protected const double Const_HitTestWidth = 8;              // HitTest 模糊处
        private const double Const_HandleSize = 6; // 操作点大小
        protected const double Const_LineWidth = 1;                 // 线条粗细
        /// <summary>
        /// Gap between a shape and its info text, used by derived classes when placing the label.
        /// </summary>
        protected const double Const_InfoDeltaY = 3;

        // 图形区域
        protected Rect _geometryRect;

        // 是否选中
        protected bool _isSelected;

        // 操作点1中心坐标
        private Point _handleCenter;

        // 操作点1区域
        private Rect _handleRect;

        // 中心坐标
        protected double _infoCenterX;

        // 信息部分区域
        protected Rect _infoRect;

        // 更新region和rect
        protected abstract void ChangeGeometry();

        // 移动
        public abstract void Move(double deltaX, double deltaY);

        /// <summary>
        /// 手柄个数
        /// </summary>
        public abstract int HandleCount { get; }

        /// <summary>
        /// 获取操作点位置
        /// </summary>
        public abstract void GetHandleCenter(int handleNumber, ref Point handleCenter);

        /// <summary>
        /// 获取操作点时的光标
        /// </summary>
        public abstract Cursor GetHandleCursor(int handleNumber);

        /// <summary>
        /// 移动操作点位置
        /// </summary>
        public abstract void MoveHandleTo(int handleNumber, Point point);

        protected abstract void DrawMeasure(DrawingContext dc);

        #region 属性通知

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion 属性通知

        /// <summary>
        /// 构造器
        /// </summary>
        public ItemBase(WardenCanvas canvas)
        {
            _canvas = canvas;
            // Items keep the canvas's current D2D object for coordinate conversion and drawing.
            _canvasD2D = canvas._D2D;
        }

        /// <summary>
        /// 判断点是否在内部
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public virtual bool Contains(Point point)
        {
            // Body hits and intersections use only the bounding rect, not the drawn outline.
            return _geometryRect.Contains(point);
        }

        /// <summary>
        /// 和区域是否相交
        /// </summary>
        /// <param name="rectangle"></param>
        /// <returns></returns>
        public bool IntersectsWith(Rect rectangle)
        {
            return _geometryRect.IntersectsWith(rectangle);
        }

        /// <summary>
        /// Each handle is a white square with a black square half its size centred inside it.
        /// </summary>
        private static SolidColorBrush handleBrush1 = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
        private static SolidColorBrush handleBrush2 = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

        /// <summary>
        /// 绘制操作点
        /// </summary>
        protected void DrawHandles(DrawingContext dc)
        {
            // Handles are numbered from 1, matching what MakeHitTest returns; a HandleCount of 0
            // draws nothing. With size 6 and a centre at (100, 50), the white square spans 97..103
            // and the black one 98.5..101.5.
            for (int i = 1; i <= HandleCount; i++)
            {
                GetHandleCenter(i, ref _handleCenter);
                _handleRect.X = _handleCenter.X - Const_HandleSize / 2;
                _handleRect.Y = _handleCenter.Y - Const_HandleSize / 2;
                _handleRect.Width = Const_HandleSize;
                _handleRect.Height = Const_HandleSize;
                dc.DrawRectangle(handleBrush1, null, _handleRect);
                _handleRect.X = _handleCenter.X - Const_HandleSize / 4;
                _handleRect.Y = _handleCenter.Y - Const_HandleSize / 4;
                _handleRect.Width = Const_HandleSize / 2;
                _handleRect.Height = Const_HandleSize / 2;
                dc.DrawRectangle(handleBrush2, null, _handleRect);
            }
        }

        #region hittest

        /// <summary>
        /// 判断点击时的状态 -1为外部 0为中间 大于0为操作点
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public int MakeHitTest(Point point)
        {
            // Handles are tested only while the item is selected, and before the body. A handle
            // lying over the shape therefore wins, and the first handle whose 6x6 box holds the
            // point is returned.
            if (IsSelected)
            {
                for (int i = 1; i <= HandleCount; i++)
                {
                    GetHandleCenter(i, ref _handleCenter);
                    _handleRect.X = _handleCenter.X - Const_HandleSize / 2;
                    _handleRect.Y = _handleCenter.Y - Const_HandleSize / 2;
                    _handleRect.Width = Const_HandleSize;
                    _handleRect.Height = Const_HandleSize;
                    if (_handleRect.Contains(point)) return i;
                }
            }
            // 0 means the body was hit and -1 means nothing was.
            if (Contains(point)) return 0;
            return -1;
        }

        #endregion

        #region 公共属性

        /// <summary>
        /// 规范化，使得宽度高度为正
        /// </summary>
        public virtual void Normalize()
        {
        }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Redraws only on a real change, since handles appear or disappear with selection.
                if (value != _isSelected)
                {
                    _isSelected = value;
                    DrawData();
                }
            }
        }
        #endregion 公共属性

        #region 绘制数据

        protected virtual void DrawData()
        {
            // RenderOpen replaces the visual's whole content, so the shape and its handles are
            // drawn afresh every time.
            DrawingContext dc = RenderOpen();

            DrawMeasure(dc);

            // Handles come after the shape so they lie on top of it.
            if (IsSelected)
                DrawHandles(dc);

            dc.Close();
        }

        #endregion 绘制数据
        /// <summary>
        /// Public entry for a redraw; derived classes override it to refresh their data first.
        /// </summary>
        public virtual void UpdateData()
        {
            DrawData();
        }
    }
}
