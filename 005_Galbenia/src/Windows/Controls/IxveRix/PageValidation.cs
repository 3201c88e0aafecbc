/*
 * Runs a sequence of page validation items in order, stopping at the first one that fails, and
 * then raises Successed or Failed. Each run clears the error dictionary and the call stack of item
 * names. It then records each item's name before calling that item's Validate. The loop reads
 * Count on every pass, so items appended during validation are also run. An exception from an item
 * is stored under that item's name and counts as a failure.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls.IxveRix
{
    /// <summary>
    /// XWGrid页面校验
    /// </summary>
    public class PageValidation
    {
        /// <summary>
        /// 页面校验通过引发
        /// </summary>
        public event EventHandler Successed;
        /// <summary>
        /// 页面校验不通过引发
        /// </summary>
        public event EventHandler Failed;

        private IHashObject data;
        public IHashObject Data
        {
            get { return data; }
            set { data = value; }
        }
        /// <summary>
        /// Reset to false at the start of each Validate run.
        /// </summary>
        private bool error = false;

        public PageValidation()
        {
            ValidationItems = new Expander<IPageValidation>();
            ErrorDictionary = new Dictionary<string, string>();
            CallStack = new List<string>();
        }

        private Expander<IPageValidation> validationItmes;
        public Expander<IPageValidation> ValidationItems
        {
            get
            {
                return validationItmes;
            }
            private set
            {
                validationItmes = value;
            }
        }

        private Dictionary<string, string> errorDictionary;
        public Dictionary<string, string> ErrorDictionary
        {
            get
            {
                return errorDictionary;
            }
            private set
            {
                errorDictionary = value;
            }
        }

        private List<string> callStack;
        internal List<string> CallStack
        {
            get
            {
                return callStack;
            }
            private set
            {
                callStack = value;
            }
        }

        public void Validate()
        {
            ErrorDictionary.Clear();
            CallStack.Clear();

            error = false;

            if (ValidationItems == null)
            {
                return;
            }

            IPageValidation lastItem = null;
            try
            {
                // Count is re-read each pass, so items appended by a running item are validated in
                // the same run.
                for (int i = 0; i < ValidationItems.Count; i++)
                {
                    lastItem = ValidationItems[i];
                    if (lastItem == null ||
                        lastItem.ValidationItem == null)
                    {
                        // Entries without a ValidationItem are skipped and not recorded in
                        // CallStack.
                        continue;
                    }

                    CallStack.Add(lastItem.ValidationItem.ItemName);

                    // A false result ends the run; later items are neither called nor recorded.
                    if (!lastItem.Validate())
                    {
                        // 如果校验不通过，则停止后续校验
                        error = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is keyed by the failing item's name, or by an empty string when it
                // has none; the dictionary was cleared at the start, so this holds the run's only
                // error.
                ErrorDictionary.Add(lastItem.ValidationItem == null ? "" : lastItem.ValidationItem.ItemName, ex.Message);
                error = true;
            }

            // At most one event fires, and none fires if the matching handler is unset.
            if (Successed != null && !error)
            {
                Successed(this, new EventArgs());
            }
            else if (Failed != null && error)
            {
                Failed(this, new EventArgs());
            }
        }
    }
}
