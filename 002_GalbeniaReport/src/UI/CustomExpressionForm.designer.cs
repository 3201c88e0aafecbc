namespace Galbenia.Report.UI
{
    using System;
    using Galbenia.Windows.Controls;


    public class CustomExpressionForm : Form
    {
        internal ListBox expressionFieldList;
        internal Button btnDelOne;
        internal Button btnDelAll;
        internal TextEdit expressionField;
        internal DropDownEdit ddeTable;
        internal DropDownEdit drpFieldType;
        internal MemoEdit exprText;
        internal Button btnPlus;
        internal Button btnSub;
        internal Button btnMulti;
        internal Button btnDivision;
        internal Button btnMod;
        internal Button btnPower;
        internal Button btnLParen;
        internal Button btnRParen;
        internal Button btnComma;
        internal Button btnField;
        internal Button btnFunction;
        internal Button btnClearMemo;
        internal Button btnAdd;
        internal Button btnModify;
        internal Button btnOK;
        internal Button btnClose;

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void InitializeAction()
        {
            expressionFieldList = base.GetControl<ListBox>("expressionFieldList");
            btnDelOne = base.GetControl<Button>("btnDelOne");
            btnDelAll = base.GetControl<Button>("btnDelAll");
            expressionField = base.GetControl<TextEdit>("expressionField");
            ddeTable = base.GetControl<DropDownEdit>("ddeTable");
            drpFieldType = base.GetControl<DropDownEdit>("drpFieldType");
            exprText = base.GetControl<MemoEdit>("exprText");
            btnPlus = base.GetControl<Button>("btnPlus");
            btnSub = base.GetControl<Button>("btnSub");
            btnMulti = base.GetControl<Button>("btnMulti");
            btnDivision = base.GetControl<Button>("btnDivision");
            btnMod = base.GetControl<Button>("btnMod");
            btnPower = base.GetControl<Button>("btnPower");
            btnLParen = base.GetControl<Button>("btnLParen");
            btnRParen = base.GetControl<Button>("btnRParen");
            btnComma = base.GetControl<Button>("btnComma");
            btnField = base.GetControl<Button>("btnField");
            btnFunction = base.GetControl<Button>("btnFunction");
            btnClearMemo = base.GetControl<Button>("btnClearMemo");
            btnAdd = base.GetControl<Button>("btnAdd");
            btnModify = base.GetControl<Button>("btnModify");
            btnOK = base.GetControl<Button>("btnOK");
            btnClose = base.GetControl<Button>("btnClose");

            CustomExpressionAction _action = ((CustomExpressionAction)(this.Action));
            expressionFieldList.Change += new EventHandler(_action.DoListBoxChange);
            btnDelOne.Click += new EventHandler(_action.DelOne);
            btnDelAll.Click += new EventHandler(_action.DelAll);
            btnPlus.Click += new EventHandler(_action.DoInsertOperator);
            btnSub.Click += new EventHandler(_action.DoInsertOperator);
            btnMulti.Click += new EventHandler(_action.DoInsertOperator);
            btnDivision.Click += new EventHandler(_action.DoInsertOperator);
            btnMod.Click += new EventHandler(_action.DoInsertOperator);
            btnPower.Click += new EventHandler(_action.DoInsertOperator);
            btnLParen.Click += new EventHandler(_action.DoInsertOperator);
            btnRParen.Click += new EventHandler(_action.DoInsertOperator);
            btnComma.Click += new EventHandler(_action.DoInsertOperator);
            btnField.Click += new EventHandler(_action.FieldClick);
            btnFunction.Click += new EventHandler(_action.FunctionClick);
            btnClearMemo.Click += new EventHandler(_action.DoClearMemo);
            btnAdd.Click += new EventHandler(_action.DoAdd);
            btnModify.Click += new EventHandler(_action.DoModify);
            btnOK.Click += new EventHandler(_action.DoOK);
            btnClose.Click += new EventHandler(_action.DoClose);
        }
    }
}
