/*
 * Static helpers, mostly extension methods, that run one-shot WPF storyboards on a control:
 * sliding its left margin, fading opacity, switching visibility after a fade, and tweening a
 * border's color. Every helper builds a fresh Storyboard, takes its duration from TransitionSpeed
 * read as milliseconds, and starts it with Begin on the control. Helpers that target by
 * control.Name need a name that resolves from that control, while those using SetTarget also work
 * on unnamed elements. Animations with no From start from whatever value the property currently
 * has.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IxtaTix.ObjectModel.Framework.Utility
{
    public static class AnimationExtensions
    {
        /// <summary>
        /// The values are milliseconds, turned into a TimeSpan by each helper; Instant gives a zero
        /// duration, so the property jumps straight to its end value.
        /// </summary>
        public enum TransitionSpeed
        {
            Instant = 0,
            Fast = 100,
            Normal = 200,
            Slow = 500
        }

        public static void AnimateControlXMargin(this FrameworkElement control, TransitionSpeed speed, double startLocation, double endLocation)
        {
            Storyboard storyboard = new Storyboard();
            // The fifth TimeSpan argument is milliseconds, so Normal gives 200 ms.
            TimeSpan duration = new TimeSpan(0, 0, 0, 0, (int)speed);

            // Top, right and bottom are copied from the margin as it is at call time and stay at
            // those values for the whole run.
            ThicknessAnimation toAnimation = new ThicknessAnimation
            {
                From = new Thickness(startLocation, control.Margin.Top, control.Margin.Right, control.Margin.Bottom),
                To = new Thickness(endLocation, control.Margin.Top, control.Margin.Right, control.Margin.Bottom),
                Duration = new Duration(duration)
            };

            // The target is found by name, so the control needs a Name that Begin(control) can
            // resolve from the control's name scope.
            Storyboard.SetTargetName(toAnimation, control.Name);
            // Only the left margin changes, from startLocation to endLocation.
            Storyboard.SetTargetProperty(toAnimation, new PropertyPath("Margin"));

            storyboard.Children.Add(toAnimation);

            storyboard.Begin(control);
        }

        /// <summary>
        /// Runs two storyboards on the same control: one fades Opacity, and the other switches
        /// Visibility at the right point of that fade.
        /// </summary>
        public static void AnimateControlVisibility(this FrameworkElement control, TransitionSpeed speed, double maxOpacity, bool showing)
        {
            Storyboard storyboard = new Storyboard();
            TimeSpan duration = new TimeSpan(0, 0, 0, 0, (int)speed);

            // No From is set, so the fade starts from the current opacity; hiding heads to 0 and
            // showing heads to maxOpacity.
            DoubleAnimation toAnimation = new DoubleAnimation
            {
                To = 0,
                Duration = new Duration(duration)
            };

            if (showing)
            {
                toAnimation = new DoubleAnimation
                {
                    To = maxOpacity,
                    Duration = new Duration(duration)
                };
            }

            Storyboard.SetTarget(toAnimation, control);
            Storyboard.SetTargetProperty(toAnimation, new PropertyPath("Opacity"));

            storyboard.Children.Add(toAnimation);

            storyboard.Begin(control);

            storyboard = new Storyboard();

            ObjectAnimationUsingKeyFrames animation = new ObjectAnimationUsingKeyFrames();

            DiscreteObjectKeyFrame keyFrame = new DiscreteObjectKeyFrame();

            // Showing makes the control Visible at time zero so the fade-in can be seen. Hiding
            // waits the full duration before setting Hidden, so Normal fades for 200 ms and hides
            // at 200 ms. Hidden keeps the control's layout space.
            if (showing)
            {
                keyFrame.Value = Visibility.Visible;
                keyFrame.KeyTime = new TimeSpan(0, 0, 0, 0, 0);
            }
            else
            {
                keyFrame.Value = Visibility.Hidden;
                keyFrame.KeyTime = new TimeSpan(0, 0, 0, 0, (int)speed);
            }

            animation.KeyFrames.Add(keyFrame);

            Storyboard.SetTarget(animation, control);
            Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.VisibilityProperty));

            storyboard.Children.Add(animation);

            storyboard.Begin(control);
        }

        /// <summary>
        /// Unlike AnimateControlVisibility, only Opacity changes, so a panel that is not showing
        /// stays on screen at minOpacity.
        /// </summary>
        public static void AnimateFloatingPanelOpacity(this FrameworkElement control, TransitionSpeed speed, double minOpacity, bool showing)
        {
            Storyboard storyboard = new Storyboard();
            TimeSpan duration = new TimeSpan(0, 0, 0, 0, (int)speed);

            DoubleAnimation toAnimation = new DoubleAnimation
            {
                To = 1d,
                Duration = new Duration(duration)
            };

            if (!showing)
            {
                toAnimation = new DoubleAnimation
                {
                    To = minOpacity,
                    Duration = new Duration(duration)
                };
            }

            // Uses name-based targeting, as in AnimateControlXMargin.
            Storyboard.SetTargetName(toAnimation, control.Name);
            Storyboard.SetTargetProperty(toAnimation, new PropertyPath("Opacity"));

            storyboard.Children.Add(toAnimation);

            storyboard.Begin(control);
        }

        public static void AnimateFloatingPanelHighlight(this Border control, TransitionSpeed speed, bool highlight)
        {
            Storyboard storyboard = new Storyboard();
            TimeSpan duration = new TimeSpan(0, 0, 0, 0, (int)speed);

            // From is fixed, so the border first jumps to the start color and then tweens: Gray to
            // DodgerBlue on highlight, and back otherwise.
            ColorAnimation toAnimation = new ColorAnimation
            {
                From = (Color)ColorConverter.ConvertFromString("Gray"),
                To = (Color)ColorConverter.ConvertFromString("DodgerBlue"),
                Duration = new Duration(duration)
            };

            if (!highlight)
            {
                toAnimation = new ColorAnimation
                {
                    From = (Color)ColorConverter.ConvertFromString("DodgerBlue"),
                    To = (Color)ColorConverter.ConvertFromString("Gray"),
                    Duration = new Duration(duration)
                };
            }

            Storyboard.SetTargetName(toAnimation, control.Name);
            // The path needs BorderBrush to be a brush with a Color property, such as a
            // SolidColorBrush.
            Storyboard.SetTargetProperty(toAnimation, new PropertyPath("BorderBrush.Color"));

            storyboard.Children.Add(toAnimation);

            storyboard.Begin(control);
        }

        /// <summary>
        /// Not an extension method, so it is called through the class. It dims rather than blurs:
        /// Opacity goes from 1 to 0.5 when blur is true and from 0.5 back to 1 when false, and a
        /// null element returns without doing anything.
        /// </summary>
        public static void AnimateControlBlur(FrameworkElement border, TransitionSpeed speed, bool blur)
        {
            if (border == null) return;
              
                Storyboard storyboard = new Storyboard();
                TimeSpan duration = new TimeSpan(0, 0, 0, 0, (int)speed);

                DoubleAnimation toAnimation = new DoubleAnimation
                {
                    From = 1,
                    To = 0.5,
                    Duration = duration
                };

                if (!blur)
                {
                    toAnimation = new DoubleAnimation
                    {
                        From = 0.5,
                        To = 1,
                        Duration = duration
                    };
                }

                Storyboard.SetTarget(toAnimation, border);
                Storyboard.SetTargetProperty(toAnimation, new PropertyPath("Opacity"));

                storyboard.Children.Add(toAnimation);

                storyboard.Begin(border);
            
        }
    }
}
