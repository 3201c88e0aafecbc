/*
 * Exception naming a property that a control lacks. One constructor puts the control's runtime
 * type name in the message and the other uses generic wording; both keep the name in
 * MissingProperty.
 */
namespace Galbenia.Windows.Controls.Primitives
{
	public class MissingPropertyException : ControlException
	{
        public MissingPropertyException(object control, string missingProperty)
            : base(control.GetType().Name + " 必须设置“" + missingProperty + "”属性")
        {
			this.missingProperty = missingProperty;
		}

		public MissingPropertyException(string missingProperty)
			: base("这个控件必须有“" + missingProperty + "”属性")
		{
			this.missingProperty = missingProperty;
		}

		private string missingProperty;

		public string MissingProperty
		{
			get
			{
				return missingProperty;
			}
		}
	}
}
