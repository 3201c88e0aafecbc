/*
 * Validation mode for sequential page validation: when the wrapped item and its validator both
 * exist, Validate runs the item's own validation and then adds trueItem to that validator's
 * ValidationItems, otherwise it returns false and does nothing.
 */
namespace Galbenia.Windows.Controls.IxveRix
{
    /// <summary>
    /// 顺序验证使用的验证模式类
    /// </summary>
    public sealed class OrderPageValidationMode : PageValidationMode
    {
        public OrderPageValidationMode(PageValidationItem item,PageValidation pageValidation)
            :base(item,pageValidation)
        { 
            
        }

        public OrderPageValidationMode(PageValidationItem item, IPageValidation trueItem, PageValidation pageValidation)
            : this(item, pageValidation)
        {
            this.trueItem = trueItem;
        }
        /// <summary>
        /// 直接验证
        /// 将trueItem添加到验证项列表中
        /// </summary>
        /// <returns></returns>
        public override bool Validate()
        {
            // Without an item or a validator there is nowhere to add trueItem, so the mode reports
            // failure before validating anything.
            if ((this.ValidationItem == null) || (this.ValidationItem.Validator == null))
            {
                return false;
            }
            else
            {
                this.ValidationItem.Validate();
                // The Add runs after the item's own Validate on every call that passes the null
                // checks, and true is returned without consulting that Validate call.
                this.ValidationItem.Validator.ValidationItems.Add(this.trueItem);
                return true;
            }
        }
    }
}
