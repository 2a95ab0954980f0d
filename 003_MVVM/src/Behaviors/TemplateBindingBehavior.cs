/*
 * Pushes a value from the element this behavior is attached to onto a property of an object
 * reached from the templated parent. On attach, TargetTemplatePropertyPath is split in two. All of
 * its parameters except the last lead from the templated parent to a target object. The last names
 * the dependency property that gets a one-way binding to SourceProperty on AssociatedObject.
 */
using Microsoft.Xaml.Behaviors;
using MVVM.Helpers;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace MVVM.Behaviors
{
    public class TemplateBindingBehavior : Behavior<DependencyObject>
    {
        public System.Windows.PropertyPath TargetTemplatePropertyPath { get; set; }
        public PropertyPath SourceProperty { get; set; }

        protected override void OnAttached()
        {
            Binding TargetTemplateBinding = new Binding()
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent),
            };
            if (TargetTemplatePropertyPath != null && TargetTemplatePropertyPath.PathParameters.Count > 1)
            {
                var TargetObjectPathParameters = TargetTemplatePropertyPath.PathParameters.Take(TargetTemplatePropertyPath.PathParameters.Count - 1).ToArray();
                // For three path parameters this builds "(0).(1)", which indexes the first two
                // parameters; with a single parameter no path is set, so the binding resolves to
                // the templated parent itself.
                var TargetObjectPathParameterIndexes = string.Join(".", Enumerable.Range(0, TargetObjectPathParameters.Count()).Select(x => string.Format("({0})", x)));
                TargetTemplateBinding.Path = new PropertyPath(TargetObjectPathParameterIndexes, TargetObjectPathParameters);
            }
            base.OnAttached();
            var TargetObject = BindingHelper.Evaluate<DependencyObject>(TargetTemplateBinding, this);
            if (TargetObject != null)
            {
                BindingOperations.SetBinding(TargetObject, TargetTemplatePropertyPath.PathParameters.Last() as DependencyProperty,
                    new Binding()
                    {
                        Path = SourceProperty,
                        Source = AssociatedObject,
                        Mode = BindingMode.OneWay
                    });
            }
        }
    }
}
