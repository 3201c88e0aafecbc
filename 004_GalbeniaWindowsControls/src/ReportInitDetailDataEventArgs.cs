/*
 * Passes the detail DataGrid and a settable data object to handlers when report detail data is
 * initialised.
 */
using System;
using Galbenia.Collections;

namespace Galbenia.Windows.Controls {
    public class ReportInitDetailDataEventArgs : EventArgs {
        private DataGrid grid;

        internal ReportInitDetailDataEventArgs(DataGrid grid, IHashObject data)
            : base() {
            this.grid = grid;
            this.Data = data;
        }

        /// <summary>
        /// Grid
        /// </summary>
        public DataGrid Grid {
            get { return grid; }
        }

        #region 接口调整解决方案

        private Galbenia.Collections.IHashObject data;

        public Galbenia.Collections.IHashObject Data {
            get {
                return this.data;
            }
            set {
                this.data = value;
            }
        }
        #endregion
    }
}
