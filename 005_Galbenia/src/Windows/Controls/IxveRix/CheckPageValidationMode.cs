/*
 * A page validation mode that runs the wrapped ValidationItem. When that item passes, it adds
 * trueItem to the item's Validator.ValidationItems and returns true. It returns false when there
 * is no item or no validator. When validation fails it throws an Exception carrying ErrorMessage,
 * which is empty unless set. Each successful call adds trueItem again.
 */
using System;

namespace Galbenia.Windows.Controls.IxveRix
{
    public sealed class CheckPageValidationMode : PageValidationMode
    {
        string errorMessage;
        public CheckPageValidationMode( PageValidationItem item, IPageValidation trueItem, PageValidation pageValidation ) : base( item, pageValidation )
        {
            this.trueItem = trueItem;
            this.ErrorMessage = "";
        }


        public override bool Validate()
        {
            if ( ValidationItem == null || ValidationItem.Validator == null )
            {
                return false;
            }

            if ( ValidationItem.Validate() )
            {
                ValidationItem.Validator.ValidationItems.Add( trueItem );
                return true;
            }

            throw new Exception( ErrorMessage );
        }
        public string ErrorMessage
        {
            get { return errorMessage; }
            set { errorMessage = value; }
        }
    }
}
