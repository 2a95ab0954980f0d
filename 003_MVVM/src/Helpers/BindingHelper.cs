using System.Windows;
using System.Windows.Data;

namespace MVVM.Helpers
{
    public static class BindingHelper
    {
        static readonly DependencyProperty EvaluatedProperty =
            DependencyProperty.RegisterAttached("Evaluated", typeof(object), typeof(BindingHelper));

        /// <summary>
        /// The value a binding gives when set on the target, read once.
        /// </summary>
        public static T Evaluate<T>(BindingBase binding, DependencyObject target)
        {
            BindingOperations.SetBinding(target, EvaluatedProperty, binding);
            var value = target.GetValue(EvaluatedProperty);
            BindingOperations.ClearBinding(target, EvaluatedProperty);
            return value is T ? (T)value : default(T);
        }
    }
}
