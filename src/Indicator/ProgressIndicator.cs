/*
 * Busy indicator that wraps each child of PART_Canvas in a ContentControl rotated around the
 * canvas centre, so the children form a ring. Setting IsRunning to true subscribes to and starts a
 * 300 ms timer. Each tick plays a copy of the AnimationValue storyboard on one ring element,
 * sweeping back and forth. Setting IsRunning to false stops the timer and removes the handler.
 * Nothing animates until both a template canvas and a storyboard exist.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Indicator
{
    [TemplatePart(Name = "PART_Canvas", Type = typeof(Canvas))]
    public class ProgressIndicator : RangeBase
    {
        Canvas mCanvas;
        /// <summary>
        /// The canvas's original children in template order. After OnApplyTemplate they sit inside
        /// the rotated wrappers, and ticks animate these inner elements rather than the wrappers.
        /// </summary>
        Array mDivsElement;
        readonly DispatcherTimer mDispatcherTimer;
        /// <summary>
        /// mCurrIndex counts ticks modulo the element count, and mReverse picks the sweep
        /// direction; together they choose the next element.
        /// </summary>
        int mCurrIndex;
        private bool mReverse;

        #region Dependency Properties

        /// <summary>
        /// Show indeterminated loading
        /// </summary>
        public static readonly DependencyProperty IsIndeterminateProperty =
            DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(ProgressIndicator));

        /// <summary>
        /// The internal animation
        /// </summary>
        internal static readonly DependencyProperty AnimationValueProperty =
            DependencyProperty.Register("AnimationValue", typeof(Storyboard), typeof(ProgressIndicator));

        /// <summary>
        /// Start loading
        /// </summary>
        public static readonly DependencyProperty IsRunningProperty = DependencyProperty.Register("IsRunning", typeof(bool),
            typeof(ProgressIndicator), new FrameworkPropertyMetadata(OnIsRunningPropertyChanged));

        #endregion

        static ProgressIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProgressIndicator), new FrameworkPropertyMetadata(typeof(ProgressIndicator)));
            // Maximum defaults to 100 for this control instead of RangeBase's default of 1.
            MaximumProperty.OverrideMetadata(typeof(ProgressIndicator), new FrameworkPropertyMetadata(100.0));
        }

        public ProgressIndicator()
        {
            mDispatcherTimer = new DispatcherTimer(DispatcherPriority.Background, Dispatcher)
                                   {Interval = new TimeSpan(0, 0, 0, 0, 300)};
        }

        #region Properties

        /// <summary>
        /// Get or set show indeterminate loading
        /// </summary>
        public bool IsIndeterminate { get { return (bool)GetValue(IsIndeterminateProperty); } set { SetValue(IsIndeterminateProperty, value); } }

        internal Storyboard AnimationValue { get { return (Storyboard)GetValue(AnimationValueProperty); } set { SetValue(AnimationValueProperty, value); } }

        /// <summary>
        /// Get or set start loading
        /// </summary>
        public bool IsRunning { get { return (bool)GetValue(IsRunningProperty); } set { SetValue(IsRunningProperty, value); } }


        #endregion

        #region Private Methods

        private static void OnIsRunningPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs arg)
        {
            var indicator = (ProgressIndicator)sender;
            // WPF calls this only when the value actually changes, so each OnStart is paired with
            // one OnStop and the Tick handler is not added twice in a row.
            if ((bool)arg.NewValue == true)
                indicator.OnStart();
            else
                indicator.OnStop();
        }

        void OnStart()
        {
            mDispatcherTimer.Tick += OnTick;
            mDispatcherTimer.Start();
        }

        void OnStop()
        {
            mDispatcherTimer.Stop();
            mDispatcherTimer.Tick -= OnTick;
        }

        void OnTick(object sender, EventArgs e)
        {
            if (mDivsElement == null || AnimationValue == null)
                return;

            // With four elements, the ticks visit indexes 3, 2, 1, 0, 0, 1, 2, 3, 3, 2, and so on.
            // The sweep starts from the last element, flips when mCurrIndex reaches the final
            // position, and each end element plays twice in a row.
            var index = mReverse ? mCurrIndex : mDivsElement.Length - mCurrIndex - 1;
            var currElement = mDivsElement.GetValue(index) as FrameworkElement;
            UpdateAnimation(currElement);

            mReverse = mCurrIndex == mDivsElement.Length - 1 ? !mReverse : mReverse;
            mCurrIndex = (mCurrIndex + 1) % mDivsElement.Length;
        }

        void UpdateAnimation(FrameworkElement element)
        {
            // A fresh name scope on each tick holds only the current element under the name
            // ProgressElement, so registering that name again does not collide with the previous
            // tick's element.
            NameScope.SetNameScope(this, new NameScope());
            element.Name = "ProgressElement";

            NameScope.SetNameScope(element, NameScope.GetNameScope(this));
            NameScope.GetNameScope(this).RegisterName(element.Name, element);

            var sb = new Storyboard();
            NameScope.SetNameScope(sb, NameScope.GetNameScope(this));

            foreach (Timeline timeline in AnimationValue.Children)
            {
                // Each timeline is cloned so the shared AnimationValue storyboard is not
                // retargeted; all the clones target ProgressElement in this scope.
                var clonedTimeline = timeline.Clone();
                sb.Children.Add(clonedTimeline);
                Storyboard.SetTargetName(clonedTimeline, element.Name);
            }

            sb.Begin(element);
        }
        #endregion

        #region Overrides

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            mCanvas = GetTemplateChild("PART_Canvas") as Canvas;
            if (mCanvas != null)
            {
                // Each wrapper rotates around the canvas centre; with 8 children the angles are
                // -135, -90, -45, 0, 45, 90, 135 and 180 degrees.
                var halfWidth = mCanvas.Width / 2;
                var halfHeight = mCanvas.Height / 2;
                var angleDivs = 360.0 / mCanvas.Children.Count;
                var initAngle = -135.0;

                mDivsElement = Array.CreateInstance(typeof(UIElement), mCanvas.Children.Count);
                mCanvas.Children.CopyTo(mDivsElement, 0);
                // Children are removed before being rewrapped because an element can have only one
                // visual parent.
                mCanvas.Children.Clear();

                foreach (UIElement element in mDivsElement)
                {
                    var control = new ContentControl();
                    control.Content = element;

                    var renderTransform = new RotateTransform(initAngle, halfWidth, halfHeight);
                    control.RenderTransform = renderTransform;

                    initAngle += angleDivs;
                    mCanvas.Children.Add(control);
                }
            }
        }

        private System.Collections.ObjectModel.Collection<ResourceDictionary> GetResourceDictionaries()
        {
            var window = Window.GetWindow(this);
            return window != null && window.Resources != null ? window.Resources.MergedDictionaries : null;
        }


        #endregion
    }
}
