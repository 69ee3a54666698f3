using System;
using System.Linq;
using System.Reflection;
using CaldaVan.CommonUtil;

namespace CaldaVan.UIFramework
{
    /// <summary>
    /// This class inherits from attribute to add acustom attribute that is added to class commands. This is part of the <see cref="UIAttributes"/> family 
    /// which apply to commands.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class LayoutAttribute : Attribute
    {
        #region Properties (2) 

        /// <summary>
        /// Gets/sets the layout type
        /// </summary>
        public LayoutType LayoutType { get; set; }
        public bool HasApply { get; set; }

        #endregion Properties 

        #region Constructors (1) 

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutAttribute "/> class.
        /// </summary>
        /// <param name="layoutType">The layout type.</param>
        public LayoutAttribute(LayoutType layoutType, bool hasApply = false)
        {
            this.LayoutType = layoutType;
            HasApply = hasApply;
        }

        #endregion Constructors 

        #region Methods (3) 

        /// <summary>
        /// Gets the layout attribute.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">info</exception>
        /// <remarks>Added method</remarks>
        public static LayoutAttribute GetLayoutAttribute(MemberInfo info)
        {
            // An explicit guard gives a clear argument name instead of a NullReferenceException.
            if (info == null)
                throw new ArgumentNullException("info");
            foreach (object attribute in info.GetCustomAttributes(true))
                if (attribute is LayoutAttribute)
                    return (LayoutAttribute)attribute;
            return null;
        }

        /// <summary>
        /// Gets the <see cref="LayoutAttribute"/> of the type of the object.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">value</exception>
        public static LayoutAttribute GetLayoutAttribute(object value)
        {
            if (value == null)
                throw new ArgumentNullException("value");
            // The lookup is made on the runtime type, so a derived class can carry its own layout;
            // this overload also throws on null.
            return GetLayoutAttribute((MemberInfo)value.GetType());
        }

        /// <summary>
        /// Gets the type of the layout.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static LayoutType GetLayoutType(object value)
        {
            LayoutAttribute attribute = GetLayoutAttribute(value);
            if (attribute != null)
                return attribute.LayoutType;
            // Types without a LayoutAttribute report LayoutType.None rather than null.
            return LayoutType.None;
        }

        #endregion Methods 
    }

}
