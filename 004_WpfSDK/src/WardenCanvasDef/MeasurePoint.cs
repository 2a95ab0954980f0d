/*
 * A point measurement drawn as a cross with a gap at its centre. Its position and radius are
 * stored in _mo.xydata and also, converted by T2D, in _position and _radius. Each ChangeGeometry
 * writes the canvas values back into xydata with D2T, so moving the point updates the stored
 * settings. UpdateData refreshes _mr through mtGetResult before the base class draws.
 */
using MVVM;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WpfSDK.SDKDef;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using static MVVM.XTypeDescriptor;
using static WpfSDK.SDKDef.QuarerenAlg;

namespace WpfSDK.WardenCanvasDef
{
    /// <summary>
    /// 点测温对象
    /// </summary>
    public class MeasurePoint : MeasureItem
    {
        private Point _position;                // 中心位置[DIP]
        private double _radius;                 // 标准半径[DIP]

        private const double Const_CrossRadius = 3; // 十字半径

        /// <summary>
        /// The outer arm radius is 3 * 3 = 9.
        /// </summary>
        private const double Const_CrossRadius2 = Const_CrossRadius * 3; // 十字外半径

        /// <summary>
        /// Pairs (0,1), (2,3), (4,5) and (6,7) are the left, top, right and bottom arms.
        /// </summary>
        private Point[] _crossPoints;           // 十字顶点坐标[DIP]

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="mo"></param>
        public MeasurePoint(WardenCanvas canvas, ref xxxmeasure mo) : base(canvas, ref mo)
        {
            _canvasD2D.T2D(_mo.xydata[0], _mo.xydata[1], ref _position);
            _canvasD2D.T2D(_mo.xydata[2], ref _radius);
            // _crossPoints must exist before ChangeGeometry, because ChangeCross writes into it.
            _crossPoints = new Point[8];
            ChangeGeometry();
        }

        /// <summary>
        /// Shows the stored xydata pair, for example "120,80", and is re-notified after each
        /// geometry change.
        /// </summary>
        public string MeasureXY => $"{_mo.xydata[0]},{_mo.xydata[1]}";

        // 自动调用
        protected override void ChangeGeometry()
        {
            // Writes the canvas position and radius back into the settings, so any move also
            // changes what the result routine measures.
            _canvasD2D.D2T(ref _mo.xydata[0], ref _mo.xydata[1], ref _position);
            _canvasD2D.D2T(ref _mo.xydata[2], ref _radius);
            // The bounds cover both outer arms plus one: at (100, 50) they span X 91 to 110, a
            // width of 19.
            _geometryRect.X = _position.X - Const_CrossRadius2;
            _geometryRect.Y = _position.Y - Const_CrossRadius2;
            _geometryRect.Width = Const_CrossRadius2 * 2 + 1;
            _geometryRect.Height = Const_CrossRadius2 * 2 + 1;
            ChangeCross();
            OnPropertyChanged(nameof(MeasureXY));
            // The base runs last so that the label placement uses the new _geometryRect.
            base.ChangeGeometry();
        }

        /// <summary>
        /// 移动，不改变半径，自动调用
        /// </summary>
        public override void Move(double deltaX, double deltaY)
        {
            // Only the centre moves; _radius is kept.
            _position.X += deltaX;
            _position.Y += deltaY;
            ChangeGeometry();
            UpdateData();
        }

        private void ChangeCross()
        {
            // Each arm runs from the inner radius 3 to the outer radius 9. At (100, 50) the left
            // arm goes from (97, 50) to (91, 50), leaving a 6-wide gap around the centre.
            _crossPoints[0].X = _position.X - Const_CrossRadius;
            _crossPoints[0].Y = _position.Y;

            _crossPoints[1].X = _position.X - Const_CrossRadius2;
            _crossPoints[1].Y = _position.Y;

            _crossPoints[2].X = _position.X;
            _crossPoints[2].Y = _position.Y - Const_CrossRadius;

            _crossPoints[3].X = _position.X;
            _crossPoints[3].Y = _position.Y - Const_CrossRadius2;

            _crossPoints[4].X = _position.X + Const_CrossRadius;
            _crossPoints[4].Y = _position.Y;

            _crossPoints[5].X = _position.X + Const_CrossRadius2;
            _crossPoints[5].Y = _position.Y;

            _crossPoints[6].X = _position.X;
            _crossPoints[6].Y = _position.Y + Const_CrossRadius;

            _crossPoints[7].X = _position.X;
            _crossPoints[7].Y = _position.Y + Const_CrossRadius2;
        }

        #region hittest

        /// <summary>
        /// 没有操作点
        /// </summary>
        public override int HandleCount { get => 0; }

        /// <summary>
        /// 点没有操作点，而且也不需要
        /// </summary>
        public override void GetHandleCenter(int handleNumber, ref Point handleCenter)
        {
            // Never called for drawing or hit testing, because HandleCount is 0.
            handleCenter = _position;
        }

        /// <summary>
        /// 箭头光标
        /// </summary>
        public override Cursor GetHandleCursor(int handleNumber)
        {
            return Cursors.Arrow;
        }

        /// <summary>
        /// 移动操作点
        /// </summary>
        public override void MoveHandleTo(int handleNumber, Point point)
        {
            // Moves the whole point to the given position and redraws.
            _position = point;
            ChangeGeometry();
            UpdateData();
        }

        #endregion hittest

        #region 绘制区域

        protected override void DrawMeasure(DrawingContext dc)
        {
            // 绘制第一个十字
            Pen p = CanvasStatic.PenGeometryBk;
            // Each arm is drawn twice with the same endpoints, the background pen first so the
            // foreground pen lies over it.
            dc.DrawLine(p, _crossPoints[0], _crossPoints[1]);
            dc.DrawLine(p, _crossPoints[4], _crossPoints[5]);
            dc.DrawLine(p, _crossPoints[2], _crossPoints[3]);
            dc.DrawLine(p, _crossPoints[6], _crossPoints[7]);
            p = CanvasStatic.PenGeometryFg;
            dc.DrawLine(p, _crossPoints[0], _crossPoints[1]);
            dc.DrawLine(p, _crossPoints[4], _crossPoints[5]);
            dc.DrawLine(p, _crossPoints[2], _crossPoints[3]);
            dc.DrawLine(p, _crossPoints[6], _crossPoints[7]);
        }
        #endregion 绘制区域

        public override void UpdateData()
        {
            // The result is refreshed before drawing, so the label uses the current position,
            // radius and emissivity held in _mo.
            mtGetResult(_canvasD2D.irPtrDfh, _canvasD2D.irPtrDfd, ref _mo, ref _mr);
            base.UpdateData();
        }
    }
}
