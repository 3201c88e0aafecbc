/*
 * Drives a single-row selector over a layered grid of self-defined data. The id constructor fills
 * the page parameters and hides the four custom columns when the client setting asks for it. It
 * also shows the layer buttons unless layering is turned off. DoSelected stores the grid's current
 * row, which is exposed read-only through SelectedRowData.
 */
using System;
using Galbenia.Collections;
using Galbenia.Web.UI.Proxy;
using Galbenia.Web.UI;
using Galbenia.Windows.Common;
using Galbenia.Windows.Gaml;
using Galbenia.Windows.Controls.IxveRix;
using Galbenia.Windows.Controls.IxveRix.UI;

namespace Galbenia.Windows.Controls.IxveRix.UI
{
    public class XWSelfDataSelectorPageAction : PageAction<XWSelfDataSelectorPageForm, XWSelfDataSelectorPageServiceProxy>, ISelectSinglePageAction
    {
        public XWSelfDataSelectorPageAction(int dataTypeid)
            : base()
        {
            // "_id" carries the given data type id, and "partypeid" starts at "00000".
            this.PageParams["_id"] = dataTypeid;
            this.PageParams["partypeid"] = "00000";
       

            if (XWClientSettings.HideCustomColumnInSelfData)
            {
                // Both IsVisible and DesignVisible are cleared for each of field1 to field4.
                this.Form.grid.FindColumn("field1").IsVisible = false;
                this.Form.grid.FindColumn("field1").DesignVisible = false;

                this.Form.grid.FindColumn("field2").IsVisible = false;
                this.Form.grid.FindColumn("field2").DesignVisible = false;

                this.Form.grid.FindColumn("field3").IsVisible = false;
                this.Form.grid.FindColumn("field3").DesignVisible = false;

                this.Form.grid.FindColumn("field4").IsVisible = false;
                this.Form.grid.FindColumn("field4").DesignVisible = false;
            }


            // An unset LayerInSelfData counts as true, so only an explicit false hides both layer
            // buttons.
            Form.nextLayerButton.IsVisible = Form.prevLayerButton.IsVisible = (!XWClientSettings.LayerInSelfData.HasValue || XWClientSettings.LayerInSelfData.Value);

        }
        public override void Initialize()
        {

            base.Initialize();

        }
        internal void DoSelected(object sender, EventArgs e)
        {
            SelectingRow();
        }
                
        /// <summary>
        /// 格子行选中
        /// </summary>
        private void SelectingRow()
        {
            this.SelectedRowData = Form.grid.SelectedRowData;
            // A row is accepted with DoOk only when its sonnum value is 0. For any other row, or
            // when no row is selected, DoOk is not called.
            if (this.SelectedRowData != null && this.SelectedRowData.GetValue<int>("sonnum") == 0)
            {
                Form.DoOk();
            }
            // NextLayer runs after every selection, including one already accepted with DoOk.
            Form.grid.NextLayer();
        }

        private IHashObject selectedRowData;
        public IHashObject SelectedRowData
        {
            get { return selectedRowData; }
            private set { selectedRowData = value; }
        }
       

        #region Ctor
        public XWSelfDataSelectorPageAction(XWSelfDataSelectorPageForm form)
            : base(form)
        {
        }

        public XWSelfDataSelectorPageAction()
        {
        }
        #endregion

        #region Override Methods
        protected override XWSelfDataSelectorPageForm CreateForm()
        {
            return GamlReader.LoadForm<XWSelfDataSelectorPageForm>("IxveRix/UI/XWSelfDataSelectorPage.gaml");
        }
        #endregion

    }
}
