/*
 * Base for buttons that move a named grid one layer down or up. isNext, set by each subclass
 * constructor, picks the direction both for clicking and for the enabled check.
 */
using System;
namespace Galbenia.Windows.Controls
{
    public abstract class XWLayerButtonBase : Button
    {
        protected bool isNext;
        private string gridName = "grid";
        private XWGrid grid;

        protected override void Initialize()
        {
            base.Initialize();
            // The Grid name must be set before initialization; it defaults to "grid".
            if (string.IsNullOrEmpty(gridName)) { throw new MissingPropertyException("Grid"); }
            grid = Form.GetControl<XWGrid>(Grid);
            grid.SelectionChanged += new EventHandler(_DoGridSelectionChanged);
        }

        private void _DoGridSelectionChanged(object sender, EventArgs e)
        {
            // The enabled state is refreshed only when the grid selection changes.
            IsEnabled = isNext ? grid.CanNextLayer() : grid.CanPrevLayer();
        }

        #region Public Methods

        #region Public Properties

        public string Grid
        {
            get { return gridName; }
            set { gridName = value; }
        }

        #endregion

        public override void DoClick()
        {
            if (isNext)
            {
                grid.NextLayer();
            }
            else
            {
                grid.PrevLayer();
            }
            base.DoClick();
        }

        #endregion
    }
}
