/*
 * Validation step that chooses what runs next. It evaluates its PageValidationItem's condition and
 * appends either the true or the false branch to the owning validator's item list, where
 * PageValidation's loop runs it later in the same pass. It reports success whenever it can choose,
 * so a false condition does not stop the sequence. Only a missing item or validator makes it fail.
 */
using System.Windows;
using System.Windows.Controls;

namespace Galbenia.Windows.Controls.IxveRix
{
    /// <summary>
    /// Switch page validation mode
    /// </summary>
    public sealed class SwitchPageValidationMode :
        PageValidationMode
    {
        /// <summary>
        /// Branch queued when the condition evaluates false.
        /// </summary>
        IPageValidation falseItem;

        /// <summary>
        /// SwitchPageValidationMode
        /// </summary>
        /// <param name="item"></param>
        /// <param name="pageValidation"></param>
        public SwitchPageValidationMode(
            PageValidationItem item,
            PageValidation pageValidation)
            : base(item, pageValidation)
        {
        }

        /// <summary>
        /// SwitchPageValidationMode
        /// </summary>
        /// <param name="item"></param>
        /// <param name="trueItem"></param>
        /// <param name="falseItem"></param>
        /// <param name="pageValidation"></param>
        public SwitchPageValidationMode(
            PageValidationItem item,
            IPageValidation trueItem,
            IPageValidation falseItem,
            PageValidation pageValidation)
            : this(item, pageValidation)
        {
            // Either branch may be null; PageValidation skips null entries when it reaches them.
            this.trueItem = trueItem;
            this.falseItem = falseItem;
        }

        /// <summary>
        /// 当条件表达式为FALSE时，向校验序列中加入的对象
        /// </summary>
        public IPageValidation FalseItem
        {
            get { return falseItem; }
            set { falseItem = value; }
        }

        public override bool Validate()
        {
            if (ValidationItem == null ||
                ValidationItem.Validator == null)
            {
                // Returning false makes PageValidation stop the sequence here.
                return false;
            }

            if (ValidationItem.Validate())
            {
                // Appended at the end, so the branch runs after any items already queued.
                ValidationItem.Validator.ValidationItems.Add(trueItem);
            }
            else
            {
                ValidationItem.Validator.ValidationItems.Add(falseItem);
            }
            return true;
        }
    }
}
