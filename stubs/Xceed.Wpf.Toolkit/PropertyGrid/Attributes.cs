// Stand-in for the Extended WPF Toolkit's PropertyOrderAttribute and CategoryOrderAttribute.
using System;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    /// <summary>Position of a property within its category.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class PropertyOrderAttribute : Attribute
    {
        public int Order { get; private set; }

        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }
    }

    /// <summary>Position of a category (by its shown name) within the grid.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class CategoryOrderAttribute : Attribute
    {
        public string CategoryValue { get; private set; }
        public int Order { get; private set; }

        public CategoryOrderAttribute(string name, int order)
        {
            CategoryValue = name;
            Order = order;
        }

        // Each instance is its own key, so an AttributeCollection keeps all of them.
        public override object TypeId
        {
            get { return this; }
        }
    }
}
