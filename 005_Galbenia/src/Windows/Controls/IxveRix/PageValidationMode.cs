namespace Galbenia.Windows.Controls.IxveRix
{
    /// <summary>
    /// Represents the base class for all validation modes can be used.
    /// </summary>
    public abstract class PageValidationMode : IPageValidation
    {
        /// <summary>
        /// Returns true means this validation item has pass the validation,
        /// and the failure item not pass the validation.
        /// </summary>
        public abstract bool Validate();

        /// <summary>
        /// Returns the item which is uesed to do validation and return
        /// the validation result.
        /// </summary>
        protected IPageValidation trueItem;
        /// <summary>
        /// Initializes a new instance of the <see cref="PageValidationMode"/> class.
        /// </summary>
        /// <param name="item">The item is used to do validate.</param>
        /// <param name="pageValidation">The page validation to validate.</param>
        public PageValidationMode(PageValidationItem item, PageValidation pageValidation)
        {
            // PageValidation is set before the item so the item's Validator below is the same
            // instance this mode holds.
            this.PageValidation = pageValidation;
            this.ValidationItem = item;
            // A null item is allowed; then no Validator is assigned and ValidationItem stays null.
            if (this.ValidationItem != null)
            {
                this.ValidationItem.Validator=pageValidation;
            }
        }

        /// <summary>
        /// Gets the item which is uesed to do validation and return
        /// the validation result.
        /// </summary>
        public IPageValidation TrueItem
        {
            // TrueItem is left null by the constructor; derived modes or callers must assign it
            // before relying on it.
            get { return trueItem; }
            set { trueItem = value; }
        }

        /// <summary>
        /// Gets the page validation to validate.
        /// </summary>
        public PageValidation PageValidation
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the item which is uesed to do validation and return
        /// the validation result.
        /// </summary>
        public PageValidationItem ValidationItem
        {
            get;
            private set;
        }
    }
}
