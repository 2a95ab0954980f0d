/*
 * Puts a custom TypeDescriptionProvider on top of a type so that component-model consumers such as
 * a property grid see extra type attributes. For chosen property names, they also see property
 * descriptors that carry extra attributes. SetCTD wraps whatever provider the type has at that
 * moment, registers the wrapper and remembers it so that a later call can remove it first. The
 * provider hands out a fresh descriptor for each request, and that descriptor rebuilds the
 * property collection on every GetProperties call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace MVVM
{
    /// <summary>
    /// Gives a type's properties (and the type) extra attributes, such as localized names, descriptions,
    /// categories and orders for the property grids. A later call for the same type replaces the earlier one.
    /// </summary>
    public static class XTypeDescriptor
    {
        /// <summary>
        /// Holds the wrapper SetCTD last added for each type, so the next call for that type can
        /// take it off again.
        /// </summary>
        static readonly Dictionary<Type, TypeDescriptionProvider> _providers = new Dictionary<Type, TypeDescriptionProvider>();

        public static void SetCTD(Type t, Dictionary<string, Attribute[]> props, Attribute[] typeAttrs = null)
        {
            TypeDescriptionProvider old;
            if (_providers.TryGetValue(t, out old))
            {
                // Removing the previous wrapper first stops wrappers from stacking. Otherwise
                // GetProvider below would return the old wrapper as the parent, and both sets of
                // attributes would apply.
                TypeDescriptor.RemoveProvider(old, t);
            }
            // A null typeAttrs becomes an empty array so that GetAttributes always has an array to
            // merge.
            var provider = new XProvider(TypeDescriptor.GetProvider(t), props, typeAttrs ?? new Attribute[0]);
            TypeDescriptor.AddProvider(provider, t);
            _providers[t] = provider;
        }

        class XProvider : TypeDescriptionProvider
        {
            readonly Dictionary<string, Attribute[]> _props;
            readonly Attribute[] _typeAttrs;

            public XProvider(TypeDescriptionProvider parent, Dictionary<string, Attribute[]> props, Attribute[] typeAttrs) : base(parent)
            {
                _props = props;
                _typeAttrs = typeAttrs;
            }

            public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
            {
                return new XDescriptor(base.GetTypeDescriptor(objectType, instance), objectType, this);
            }

            class XDescriptor : CustomTypeDescriptor
            {
                readonly Type _type;
                readonly XProvider _owner;

                public XDescriptor(ICustomTypeDescriptor parent, Type type, XProvider owner) : base(parent)
                {
                    _type = type;
                    _owner = owner;
                }

                public override AttributeCollection GetAttributes()
                {
                    // FromExisting merges the added attributes into the base set, and an added
                    // attribute replaces a base attribute with the same type id.
                    return AttributeCollection.FromExisting(base.GetAttributes(), _owner._typeAttrs);
                }

                public override PropertyDescriptorCollection GetProperties()
                {
                    return Localize(base.GetProperties());
                }

                public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
                {
                    return Localize(base.GetProperties(attributes));
                }

                PropertyDescriptorCollection Localize(PropertyDescriptorCollection pdc)
                {
                    return new PropertyDescriptorCollection(pdc.Cast<PropertyDescriptor>().Select(pd =>
                    {
                        Attribute[] attrs;
                        // Properties are matched by name. A match becomes a new descriptor with
                        // the given attributes merged over the original's, and any other property
                        // passes through unchanged.
                        return _owner._props.TryGetValue(pd.Name, out attrs) ? TypeDescriptor.CreateProperty(_type, pd, attrs) : pd;
                    }).ToArray());
                }
            }
        }
    }
}
