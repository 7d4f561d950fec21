/*
 * Runs one-shot WPF double animations on a dependency property of an element. When an animation
 * completes, the final value is kept and the animation is removed.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace WebServiceDesigner.Helpers
{
    internal static class AnimationHelper
    {
        public static void StartAnimation(UIElement animatableElement, DependencyProperty dependencyProperty, double toValue, double animationDurationSeconds)
        {
            StartAnimation(animatableElement, dependencyProperty, toValue, animationDurationSeconds, null);
        }

        public static void StartAnimation(UIElement animatableElement, DependencyProperty dependencyProperty, double toValue, double animationDurationSeconds, System.EventHandler completedEvent)
        {
            // The animation starts from the property's current value, so the property must hold a
            // double or this cast throws.
            double fromValue = (double)animatableElement.GetValue(dependencyProperty);
            DoubleAnimation animation = new DoubleAnimation();
            animation.From = fromValue;
            animation.To = toValue;
            animation.Duration = new Duration(System.TimeSpan.FromSeconds(animationDurationSeconds));
            animation.Completed += (sender, e) =>
            {
                // Copies the animated value into the local value before CancelAnimation removes
                // the animation; otherwise the property would drop back to its pre-animation base
                // value.
                animatableElement.SetValue(dependencyProperty, animatableElement.GetValue(dependencyProperty));
                AnimationHelper.CancelAnimation(animatableElement, dependencyProperty);
                if (completedEvent != null)
                {
                    completedEvent(sender, e);
                }
            };
            animation.Freeze();
            animatableElement.BeginAnimation(dependencyProperty, animation);
        }

        public static void CancelAnimation(UIElement animatableElement, DependencyProperty dependencyProperty)
        {
            // Passing null as the animation removes any running animation from the property.
            animatableElement.BeginAnimation(dependencyProperty, null);
        }
    }
}
