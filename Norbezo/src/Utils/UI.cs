/*
 * Static WPF helpers built on the visual tree: two depth-first searches that return the first
 * descendant matching a type, an animation that slides an element's translation between two
 * points, and two captures that draw an element through a VisualBrush into a scaled JPEG byte
 * array. The methods keep no state and do not call one another.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace Norbezo.Utils
{
    public static class UI
    {
        #region Static methods

        /// <summary>
        /// Recursive function which returns decendents(children) of a specific type of a DependencyObject
        /// </summary>
        /// <typeparam name="T">Type of the DependencyObject of which children and its children should be found</typeparam>
        /// <param name="depObj">DependencyObject from which children should be found</param>
        /// <returns>A child or null</returns>
        /// <example>
        /// <code>
        /// var child = Utils.UI.GetChildOfType&lt;Button&gt;(DependencyObject);
        /// </code>
        /// </example>
        public static T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            // A null root yields null rather than an exception.
            if (depObj == null) return null;

            // Depth-first pre-order: a child is tested, then its whole subtree is searched before
            // the next sibling, so the first match in that order wins; depObj itself is never
            // tested.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                // The as T test also matches subclasses of T.
                T result = (child as T) ?? GetChildOfType<T>(child);

                if (result != null) return result;
            }

            return null;
        } 

        public static object GetChildOfType(DependencyObject depObj, Type getType)
        {
            if (depObj == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                // Only the exact runtime type matches, so subclasses of getType are not found,
                // unlike the generic overload.
                var result = (child.GetType() == getType) ? child : GetChildOfType(child, getType);
   
                if (result != null) return result;
            }

            return null;
        }

        /// <summary>
        /// Only the X and Y values of from and to are read. The property paths below assume the
        /// target's RenderTransform is a TransformGroup whose first child is a TranslateTransform.
        /// The duration is in seconds, and both axes share one ease.
        /// </summary>
        public static void AnimateTranslation(TranslateTransform from, TranslateTransform to, double duration, 
            QuarticEase quarticEase, DependencyObject target)
        {
            // translate
            DoubleAnimation translateBackX = new DoubleAnimation(from.X, to.X, TimeSpan.FromSeconds(duration), FillBehavior.HoldEnd) 
            { EasingFunction = quarticEase };
            // HoldEnd keeps both axes at the to values once the timeline ends.
            DoubleAnimation translateBackY = new DoubleAnimation(from.Y, to.Y, TimeSpan.FromSeconds(duration), FillBehavior.HoldEnd) 
            { EasingFunction = quarticEase };

            // storyboard
            Storyboard sb = new Storyboard();

            Storyboard.SetTarget(translateBackX, target);
            Storyboard.SetTargetProperty(translateBackX, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.X)"));
            sb.Children.Add(translateBackX);

            Storyboard.SetTarget(translateBackY, target);
            Storyboard.SetTargetProperty(translateBackY, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.Y)"));
            sb.Children.Add(translateBackY);

            sb.Completed += delegate
            {
                // Clean-up is queued on the target's dispatcher: both animations are taken out of
                // the storyboard and Stop is called.
                target.Dispatcher.InvokeAsync(() =>
                {
                    if (sb.Children != null)
                    {
                        sb.Children.Remove(translateBackX);
                        sb.Children.Remove(translateBackY);
                    }

                    sb.Stop();

                    sb = null;
                });
            };

            sb.Begin();
        }

        public static byte[] GetJpgImage(UIElement source, double scale, int quality)
        {
            // The bitmap size is RenderSize times scale, truncated: a 200.7 by 100 element at
            // scale 0.5 gives 100 by 50 pixels.
            double actualHeight = source.RenderSize.Height;
            double actualWidth = source.RenderSize.Width;
            double height = actualHeight * scale;
            double width = actualWidth * scale;
            
            var rtb = new RenderTargetBitmap((int)width, (int)height, 96, 96, PixelFormats.Pbgra32);

            var sourceBrush = new VisualBrush(source);

            var drawingVisual = new DrawingVisual();

            using (var drawingContext = drawingVisual.RenderOpen())
            {
                // The scale applies to both rectangles, which are given in unscaled units so that
                // they fill the bitmap.
                drawingContext.PushTransform(new ScaleTransform(scale, scale));
                // White is painted first so that transparent parts of the element come out white,
                // since JPEG stores no alpha.
                drawingContext.DrawRectangle(Brushes.White, null, new Rect(new Point(0, 0), new Point(actualWidth, actualHeight)));
                drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0, 0), new Point(actualWidth, actualHeight)));
            }

            rtb.Render(drawingVisual);

            // QualityLevel accepts values from 1 to 100.
            var jpg = new JpegBitmapEncoder { QualityLevel = quality };

            jpg.Frames.Add(BitmapFrame.Create(rtb));

            using (var stream = new System.IO.MemoryStream())
            {
                jpg.Save(stream);
                return stream.ToArray();
            }
        }

        public static byte[] GetJpgImage(UIElement source, double width, double height, double scale, int quality)
        {
            // The given width and height replace RenderSize and are then overwritten with their
            // scaled values; width 300, height 200 and scale 2 give a 600 by 400 bitmap.
            double actualHeight = height;
            double actualWidth = width;
            height = actualHeight * scale;
            width = actualWidth * scale;

            var rtb = new RenderTargetBitmap((int)width, (int)height, 96, 96, PixelFormats.Pbgra32);
            // AutoLayoutContent runs layout on the element before drawing, and Stretch.None draws
            // it at its natural size instead of fitting it to the rectangle. No white backdrop is
            // drawn here.
            var sourceBrush = new VisualBrush(source) { AutoLayoutContent = true, Stretch = Stretch.None};
            var drawingVisual = new DrawingVisual();

            using (var drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.PushTransform(new ScaleTransform(scale, scale));
                drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0, 0), new Point(actualWidth, actualHeight)));
            }
            
            rtb.Render(drawingVisual);

            var jpg = new JpegBitmapEncoder { QualityLevel = quality };

            jpg.Frames.Add(BitmapFrame.Create(rtb));

            using (var stream = new System.IO.MemoryStream())
            {
                jpg.Save(stream);
                return stream.ToArray();
            }
        }

        #endregion
    }
}
