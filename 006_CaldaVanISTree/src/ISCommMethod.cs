namespace CaldaVan.ISTree
{
    using CaldaVan.UIFramework;
    /// <summary>Communications method base class representing common attributes for each communications method.</summary>
    [Layout(LayoutType.Wide)]
    public abstract class ISCommMethod : ISObject
    {
        #region Constructor

        /// <summary>Initializes a new instance of the <see cref="ISCommMethod" /> class.</summary>
        protected ISCommMethod()
        {
            // A default name that subclasses are expected to overwrite.
            this.Name = "New Comm Method";
        }

        #endregion Constructor

        #region Public Member Functions

        /// <summary>Gets the displayable name object for this instance.</summary>
        /// <returns>The displayable name.</returns>
        public abstract string GetDisplayName();

        ///<summary>Gets the name of the implementation class for use by the driver for
        ///polymorphism.</summary>
        /// <returns>The string representation of the implementation class's name</returns>
        public abstract string GetImplementationName();

        /// <summary>
        /// The default does nothing. Subclasses fill in driver-specific defaults.
        /// </summary>
        public virtual void LoadDefaults(ISDriver driver) { }

        #endregion Public Member Functions

        #region Public Member Properties

        /// <summary>
        /// Always true here. A subclass can override it to report incomplete settings.
        /// </summary>
        public virtual bool Configured => true;

        #endregion Public Member Properties
    }
}
