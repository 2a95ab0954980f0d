/*
 * Shared WPF drawing resources and helpers for a canvas: fixed font sizes and typefaces, solid
 * brushes and pens, two preformatted texts, and routines that draw a crosshair marker and its
 * label. Glyph-based text is measured and drawn through one GlyphTypeface, taken from
 * TextTypeface2 in the static constructor, so GetGlyphRun and the string overload of DrawTrackText
 * use that face regardless of any other typeface. Every method is static and writes into private
 * static scratch fields (_glyphPos, _tmpPoint1, _tmpPoint2, _tmpRect) that each call overwrites.
 * Callers pass a DrawingContext, and the helpers issue DrawLine, DrawRectangle, DrawText or
 * DrawGlyphRun on it.
 */
using System.Windows;
using System.Windows.Media;

namespace WpfSDK
{
    /// <summary>
    /// Static field initializers run in declaration order, so the font families come before the
    /// typefaces built from them and each brush before the pens that use it; moving a declaration
    /// above what it reads would make it read null. The brushes and pens are not frozen, and
    /// several pens share one brush instance (PenBlue, PenBlueDash and PenBlueDash4 all hold
    /// BrushBlue), so changing a brush's Color recolors every pen built on it.
    /// </summary>
    public class CanvasStatic
    {
        #region 文本字体
        /// <summary>
        /// 字体大小 - 18
        /// </summary>
        public static readonly double TextFontSize1 = 18.0;
        /// <summary>
        /// 字体大小 - 28
        /// </summary>
        public static readonly double TextFontSize2 = 28.0;
        /// <summary>
        /// 字体大小 - 38
        /// </summary>
        public static readonly double TextFontSize3 = 38.0;
        /// <summary>
        /// 字体类型 - 'Times New Roman'
        /// </summary>
        public static FontFamily FF_TimesNewRoman = new FontFamily("Times New Roman");
        /// <summary>
        /// 字体类型 - '宋体'
        /// </summary>
        public static FontFamily FF_SongTi = new FontFamily("宋体");
        /// <summary>
        /// 字体类型 - '楷体'
        /// </summary>
        public static FontFamily FF_KaiTi = new FontFamily("楷体");

        /// <summary>
        /// 字体风格 - TextTypeface
        /// </summary>
        public static readonly Typeface TextTypeface = new Typeface(FF_TimesNewRoman, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal);
        /// <summary>
        /// 字体风格 - TextTypeface2
        /// </summary>
        public static readonly Typeface TextTypeface2 = new Typeface(FF_SongTi, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);
        /// <summary>
        /// 字体风格 - TextTypeface3
        /// </summary>
        public static readonly Typeface TextTypeface3 = new Typeface(FF_KaiTi, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal);

        #endregion

        #region 画刷与画笔
        /// <summary>
        /// 画刷 - BrushBlack
        /// </summary>
        public static readonly SolidColorBrush BrushBlack = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// 画刷 - BrushBlackA
        /// </summary>
        public static readonly SolidColorBrush BrushBlackA = new SolidColorBrush(Color.FromArgb(128, 32, 32, 32));
        /// <summary>
        /// 画笔 - PenBlack
        /// </summary>
        public static readonly Pen PenBlack = new Pen(BrushBlack, 2.0);

        /// <summary>
        /// 画刷 - BrushWhtie
        /// </summary>
        public static readonly SolidColorBrush BrushWhite = new SolidColorBrush(Colors.White);
        /// <summary>
        /// 画刷 - BrushWhtieA
        /// </summary>
        public static readonly SolidColorBrush BrushWhiteA = new SolidColorBrush(Color.FromArgb(128, 255, 255, 255));
        /// <summary>
        /// 画笔 - PenWhite
        /// </summary>
        public static readonly Pen PenWhite = new Pen(BrushWhite, 2.0);
        /// <summary>
        /// 画笔 - PenWhiteA
        /// </summary>
        public static readonly Pen PenWhiteA = new Pen(BrushWhiteA, 2.0);

        /// <summary>
        /// 画刷 - BrushRed
        /// </summary>
        public static readonly SolidColorBrush BrushRed = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// 画刷 - BrushRedA
        /// </summary>
        public static readonly SolidColorBrush BrushRedA = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
        /// <summary>
        /// 画笔 - PenRed
        /// </summary>
        public static readonly Pen PenRed = new Pen(BrushRed, 2.0);

        /// <summary>
        /// 画刷 - BrushBlue
        /// </summary>
        public static readonly SolidColorBrush BrushBlue = new SolidColorBrush(Colors.Blue);
        /// <summary>
        /// 画笔 - PenBlue
        /// </summary>
        public static readonly Pen PenBlue = new Pen(BrushBlue, 2.0);
        /// <summary>
        /// 画笔 - PenBlueDash
        /// </summary>
        public static readonly Pen PenBlueDash = new Pen(BrushBlue, 2.0) { DashStyle = DashStyles.Dash };
        /// <summary>
        /// 画笔 - PenBlueDash4
        /// </summary>
        public static readonly Pen PenBlueDash4 = new Pen(BrushBlue, 4.0) { DashStyle = DashStyles.Dash };

        /// <summary>
        /// 画刷 - BrushYellow
        /// </summary>
        public static readonly SolidColorBrush BrushYellow = new SolidColorBrush(Colors.Yellow);
        /// <summary>
        /// 画笔 - PenYellow
        /// </summary>
        public static readonly Pen PenYellow = new Pen(BrushYellow, 2.0);
        /// <summary>
        /// 画笔 - PenYellowDash
        /// </summary>
        public static readonly Pen PenYellowDash = new Pen(BrushYellow, 2.0) { DashStyle = DashStyles.Dash };

        /// <summary>
        /// 画刷 - BrushOrange
        /// </summary>
        public static readonly SolidColorBrush BrushOrange = new SolidColorBrush(Colors.Orange);
        /// <summary>
        /// 画笔 - PenOrange
        /// </summary>
        public static readonly Pen PenOrange = new Pen(BrushOrange, 2.0);
        /// <summary>
        /// 画笔 - PenOrangeDash
        /// </summary>
        public static readonly Pen PenOrangeDash = new Pen(BrushOrange, 2.0) { DashStyle = DashStyles.Dash };

        /// <summary>
        /// 画刷 - BrushLime
        /// </summary>
        public static readonly SolidColorBrush BrushLime = new SolidColorBrush(Colors.LimeGreen);
        /// <summary>
        /// 画刷 - BrushLimeGreen
        /// </summary>
        public static readonly SolidColorBrush BrushLimeGreen = new SolidColorBrush(Colors.LimeGreen);
        /// <summary>
        /// 画刷 - BrushMagenta
        /// </summary>
        public static readonly SolidColorBrush BrushMagenta = new SolidColorBrush(Colors.Magenta);
        /// <summary>
        /// 画笔 - PenMagenta
        /// </summary>
        public static readonly Pen PenMagenta = new Pen(BrushMagenta, 2.0);
        /// <summary>
        /// Shares BrushMagenta with PenMagenta, so recoloring that brush changes both pens.
        /// </summary>
        public static readonly Pen PenMagentaDash = new Pen(BrushMagenta, 2.0) { DashStyle = DashStyles.Dash };

        /// <summary>
        /// 画笔 - PenLime
        /// </summary>
        public static readonly Pen PenLime = new Pen(BrushLime, 1.0);

        /// <summary>
        /// 画笔 - PenLimeGreen
        /// </summary>
        public static readonly Pen PenLimeGreen = new Pen(BrushLimeGreen, 2.0);
        /// <summary>
        /// 画笔 - PenLimeGreenDash
        /// </summary>
        public static readonly Pen PenLimeGreenDash = new Pen(BrushLimeGreen, 2.0) { DashStyle = DashStyles.Dash };
        /// <summary>
        /// 画笔 - PenLimeGreenDash4
        /// </summary>
        public static readonly Pen PenLimeGreenDash4 = new Pen(BrushLimeGreen, 4.0) { DashStyle = DashStyles.Dash };

        /// <summary>
        /// 画刷 - BrushGray
        /// </summary>
        public static readonly SolidColorBrush BrushGray = new SolidColorBrush(Color.FromArgb(255, 211, 211, 211));

        /// <summary>
        /// 画刷 - BrushShield
        /// </summary>
        public static readonly SolidColorBrush BrushShield = new SolidColorBrush(Color.FromArgb(128, 50, 50, 50));
        /// <summary>
        /// 画笔 - PenShield
        /// </summary>
        public static readonly Pen PenShield = new Pen(BrushBlack, 2.0) { DashStyle = DashStyles.Dash };

        /// <summary>
        /// 画刷 - 文本背景
        /// </summary>
        public static readonly SolidColorBrush BrushTextBk = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));
        /// <summary>
        /// 画刷 - 文本前景
        /// </summary>
        public static readonly SolidColorBrush BrushTextFg = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));

        /// <summary>
        /// 画笔 - 热点背景
        /// </summary>
        public static readonly Pen PenGeometryBk = new Pen(new SolidColorBrush(Color.FromArgb(196, 0, 0, 0)), 3.0);
        /// <summary>
        /// 画笔 - 热点前景
        /// </summary>
        public static readonly Pen PenGeometryFg = new Pen(new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)), 1.0);

        /// <summary>
        /// 画笔 - 用于判测热点
        /// </summary>
        public static readonly Pen PenHitTest = new Pen(Brushes.Black, 3.0);
        #endregion

        #region 字库相关 - 替代DrawText
        /// <summary>
        /// 格式化的字体 - 验参，让字库生效并加载
        /// </summary>
        public static readonly FormattedText FtTest = new FormattedText("000.0", System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, TextTypeface, TextFontSize1, BrushRed);
        /// <summary>
        /// 格式化的字体 - 用于恢复
        /// </summary>
        public static readonly FormattedText FtRecover = new FormattedText("Reconnect...", System.Globalization.CultureInfo.InvariantCulture, FlowDirection.LeftToRight, TextTypeface2, TextFontSize2, BrushRed);

        //设备字形类型
        private static GlyphTypeface _glyphTypeface;
        //设备位置
        private static Point _glyphPos;

        /// <summary>
        /// Runs once, after all the static field initializers above, so TextTypeface2 already
        /// exists here. The bool result is not checked; every glyph-based method reads
        /// _glyphTypeface without a null check, so it depends on this call having succeeded.
        /// </summary>
        static CanvasStatic()
        {
            //验参 - 字库加载并生效
            TextTypeface2.TryGetGlyphTypeface(out _glyphTypeface);
        }

        /// <summary>
        /// 获取绘图形
        /// </summary>
        /// <param name="text"></param>
        /// <param name="center"></param>
        /// <param name="fontSize"></param>
        /// <returns></returns>
        public static GlyphRun GetGlyphRun(string text, ref Point center, ref Rect bound, double fontSize)
        {
            // One glyph index and one advance width per UTF-16 char. GlyphTypeface advance widths
            // are in em units, so multiplying by fontSize gives device-independent units, and
            // textWidth ends as their sum.
            ushort[] glyphIndexes = new ushort[text.Length];
            double[] advanceWidths = new double[text.Length];

            double textWidth = 0.0;
            for (int n = 0; n < text.Length; n++)
            {
                // Takes the glyph index from the char code minus a fixed offset rather than
                // through CharacterToGlyphMap as the other overload does; the int result is cast
                // to ushort, so a code below 29 wraps to a large index.
                ushort gi = (ushort)(text[n] - 29);
                glyphIndexes[n] = gi;
                double aw = _glyphTypeface.AdvanceWidths[gi] * fontSize;
                advanceWidths[n] = aw;
                textWidth += aw;
            }

            //居中绘制位置
            _glyphPos.X = center.X - textWidth * 0.5;
            // A GlyphRun origin is the start of its baseline, so the origin goes half the width
            // left of center and half the baseline height below it. Example: two glyphs of 0.5 em
            // at fontSize 20 give textWidth 20; with Baseline 0.8, textHeight is 16, so center
            // (100,50) gives origin (90,58).
            double textHeight = _glyphTypeface.Baseline * fontSize;
            _glyphPos.Y = center.Y + 0.5 * textHeight;

            //返回外框矩形
            bound.X = center.X - textWidth * 0.5;
            // In that example the returned box starts at y 42, is 20 wide and 19.2 high, so it
            // reaches 61.2, which is 0.2 × textHeight below the baseline at 58.
            bound.Y = center.Y - 0.5 * textHeight;
            bound.Width = textWidth;
            bound.Height = textHeight * 1.2;

            // Point is a value type, so the run receives a copy of _glyphPos and later writes to
            // the shared field do not move it. Bidi level 0 with sideways false gives a horizontal
            // left-to-right run; the nulls leave offsets, characters, cluster map, caret stops and
            // language unset.
            return new GlyphRun(_glyphTypeface, 0, false, fontSize, glyphIndexes, _glyphPos, advanceWidths, null, null, null, null, null, null);
        }

        /// <summary>
        /// 获取绘图形, 字体水平垂直对齐: Center,Center
        /// </summary>
        /// <param name="text"></param>
        /// <param name="fontSize"></param>
        /// <returns></returns>
        public static GlyphRun GetGlyphRun(string text, ref Rect bound, double fontSize)
        {
            // Centers the text inside bound instead of around a point and leaves bound unchanged.
            // Glyph indexes come from CharacterToGlyphMap, which throws for a character the face
            // does not map.
            ushort[] glyphIndexes = new ushort[text.Length];
            double[] advanceWidths = new double[text.Length];

            double textWidth = 0.0;
            for (int n = 0; n < text.Length; n++)
            {
                ushort gi = _glyphTypeface.CharacterToGlyphMap[text[n]];
                glyphIndexes[n] = gi;
                double aw = _glyphTypeface.AdvanceWidths[gi] * fontSize;
                advanceWidths[n] = aw;
                textWidth += aw;
            }

            //居中绘制位置
            _glyphPos.X = bound.X + bound.Width * 0.5 - textWidth * 0.5;
            double textHeight = _glyphTypeface.Baseline * fontSize;
            // Example: bound (0,0,200,40), textWidth 60 and textHeight 16 give origin (70,28), so
            // the part of the text above the baseline is centered vertically in the box.
            _glyphPos.Y = bound.Y + bound.Height * 0.5 + 0.5 * textHeight;

            return new GlyphRun(_glyphTypeface, 0, false, fontSize, glyphIndexes, _glyphPos, advanceWidths, null, null, null, null, null, null);
        }

        #endregion

        #region --跟踪框显示-明亮背景--
        //十字叉的半长
        private const double ConstTrack_Radius = 4.0;
        //十字叉的全长
        private const double ConstTrack_Radius2 = 12.0;

        /// <summary>
        /// Scratch endpoints reused by both DrawTrack overloads; their values carry nothing between
        /// calls.
        /// </summary>
        static Point _tmpPoint1;
        static Point _tmpPoint2;

        /// <summary>
        /// 绘制跟踪点 - 明亮背景
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="point"></param>
        public static void DrawTrack(DrawingContext dc, Point point, Pen penFg, Pen penBk)
        {
            //水平交叉线
            _tmpPoint1.X = point.X - ConstTrack_Radius2;
            _tmpPoint1.Y = point.Y;
            _tmpPoint2.X = point.X - ConstTrack_Radius;
            _tmpPoint2.Y = point.Y;
            // Each arm runs from 12 to 4 units away from point, leaving an empty 8-unit square at
            // the center; for point (100,100) this left arm spans x 88 to 96. The background
            // stroke goes first so the foreground lies on top; it shows only where penBk is wider
            // than penFg, e.g. PenGeometryBk (3.0) under PenGeometryFg (1.0).
            dc.DrawLine(penBk, _tmpPoint1, _tmpPoint2);
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            _tmpPoint1.X = point.X + ConstTrack_Radius2;
            _tmpPoint1.Y = point.Y;
            _tmpPoint2.X = point.X + ConstTrack_Radius;
            _tmpPoint2.Y = point.Y;
            dc.DrawLine(penBk, _tmpPoint1, _tmpPoint2);
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            //垂直交叉线
            _tmpPoint1.X = point.X;
            _tmpPoint1.Y = point.Y - ConstTrack_Radius2;
            _tmpPoint2.X = point.X;
            _tmpPoint2.Y = point.Y - ConstTrack_Radius;
            dc.DrawLine(penBk, _tmpPoint1, _tmpPoint2);
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            _tmpPoint1.X = point.X;
            _tmpPoint1.Y = point.Y + ConstTrack_Radius2;
            _tmpPoint2.X = point.X;
            _tmpPoint2.Y = point.Y + ConstTrack_Radius;
            dc.DrawLine(penBk, _tmpPoint1, _tmpPoint2);
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);
        }

        /// <summary>
        /// Same four arms as the overload above, drawn with a single pen and no background stroke.
        /// </summary>
        public static void DrawTrack(DrawingContext dc, Point point, Pen penFg)
        {
            //水平交叉线
            _tmpPoint1.X = point.X - ConstTrack_Radius2;
            _tmpPoint1.Y = point.Y;
            _tmpPoint2.X = point.X - ConstTrack_Radius;
            _tmpPoint2.Y = point.Y;
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            _tmpPoint1.X = point.X + ConstTrack_Radius2;
            _tmpPoint1.Y = point.Y;
            _tmpPoint2.X = point.X + ConstTrack_Radius;
            _tmpPoint2.Y = point.Y;
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            //垂直交叉线
            _tmpPoint1.X = point.X;
            _tmpPoint1.Y = point.Y - ConstTrack_Radius2;
            _tmpPoint2.X = point.X;
            _tmpPoint2.Y = point.Y - ConstTrack_Radius;
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);

            _tmpPoint1.X = point.X;
            _tmpPoint1.Y = point.Y + ConstTrack_Radius2;
            _tmpPoint2.X = point.X;
            _tmpPoint2.Y = point.Y + ConstTrack_Radius;
            dc.DrawLine(penFg, _tmpPoint1, _tmpPoint2);
        }
        #endregion

        #region --跟踪框附带文本显示-明亮背景--
        //跟踪文本距离00点的距离
        private const double ConstTrack_TextDelta = 8.0;

        //临时矩形
        static Rect _tmpRect;

        /// <summary>
        /// 绘制跟踪框的文本
        /// </summary>
        /// <param name="dc"></param>
        /// <param name="ft"></param>
        /// <param name="point"></param>
        /// <param name="bound"></param>
        public static void DrawTrackText(DrawingContext dc, FormattedText ft, ref Point point, ref Rect bound)
        {
            // Places the label 8 units right of and below point, flipping it to the other side of
            // point on either axis when it would pass bound's right or bottom edge. Example:
            // point.X 590, ft.Width 30, bound.Right 600 gives x 598; 628 exceeds 600, so x becomes
            // 590 - 8 - 30 = 552. The left and top edges are not checked after a flip.
            double x = point.X + ConstTrack_TextDelta;
            if (x + ft.Width > bound.Right)
            {
                x = point.X - ConstTrack_TextDelta - ft.Width;
            }

            double y = point.Y + ConstTrack_TextDelta;
            if (y + ft.Height > bound.Bottom)
            {
                y = point.Y - ConstTrack_TextDelta - ft.Height;
            }
            // The background rectangle has exactly the text's measured size and is filled with the
            // half-transparent BrushBlackA.
            _tmpRect.X = x;
            _tmpRect.Y = y;
            _tmpRect.Width = ft.Width;
            _tmpRect.Height = ft.Height;

            //绘制背景
            dc.DrawRectangle(BrushBlackA, null, _tmpRect);

            //绘制文本
            point.X = x;
            // point is passed by ref and is overwritten with the label's top-left corner, so the
            // caller sees where the text was drawn; DrawText takes that corner as the text origin.
            point.Y = y;
            dc.DrawText(ft, point);
        }

        /// <summary>
        /// Measures the string with the shared glyph typeface, places it with the same 8-unit
        /// offset and edge flips as the FormattedText overload, and draws it in brush without a
        /// background rectangle. Unlike that overload it only reads point.
        /// </summary>
        public static void DrawTrackText(DrawingContext dc, string text, double fontSize, Brush brush, ref Point point, ref Rect bound)
        {
            //获取宽度
            ushort[] glyphIndexes = new ushort[text.Length];
            double[] advanceWidths = new double[text.Length];

            double textWidth = 0.0;
            for (int n = 0; n < text.Length; n++)
            {
                ushort gi = _glyphTypeface.CharacterToGlyphMap[text[n]];
                glyphIndexes[n] = gi;
                double aw = _glyphTypeface.AdvanceWidths[gi] * fontSize;
                advanceWidths[n] = aw;
                textWidth += aw;
            }
            double textHeight = _glyphTypeface.Baseline * fontSize;

            double x = point.X + ConstTrack_TextDelta;
            if (x + textWidth > bound.Right)
            {
                x = point.X - ConstTrack_TextDelta - textWidth;
            }
            // y is a baseline, so adding textHeight puts the top of the glyphs about 8 units below
            // point. The bottom test adds textHeight once more, and the flipped baseline at
            // point.Y - 8 puts the text just above point. Example: point.Y 100, textHeight 16,
            // bound.Bottom 130: y is 124, 140 exceeds 130, so y becomes 92.
            double y = point.Y + ConstTrack_TextDelta + textHeight;
            if (y + textHeight > bound.Bottom)
            {
                y = point.Y - ConstTrack_TextDelta;
            }
            _glyphPos.X = x;
            _glyphPos.Y = y;

            GlyphRun glyphRun = new GlyphRun(_glyphTypeface, 0, false, fontSize, glyphIndexes, _glyphPos, advanceWidths, null, null, null, null, null, null);
            dc.DrawGlyphRun(brush, glyphRun);
        }

        #endregion
    }
}
