/*
 * Fills combo boxes with small line previews for picking a line colour or a line style, and
 * selects the item that matches the current value. It also checks that width and height text boxes
 * are not empty. The preview order follows the two static arrays, so an item's position in the
 * combo box is its position in the array.
 */
using Galbenia.Report.Elements;
using Galbenia.Windows.Controls;
using Galbenia.Common;

namespace Galbenia.Report.Controls
{
       /// <summary>线形列表</summary>
    public class EditCommon
    {
        /// <summary>
        /// Adds one item per colorList entry, each showing a line drawn in that colour. The item
        /// whose string equals standerColor exactly, for example "#FFFF0000", is selected. Existing
        /// items are not cleared first.
        /// </summary>
        public static void LoadLineColor(ComboBox cb, string standerColor)
        {
            for (int i = 0; i < colorList.Length; i++)
            {
                var line=LineElement .CreateLineControl(2, colorList[i], null);
                  ComboBoxItem li=new ComboBoxItem();
                  li.Height= 20;
                  li.Content = line;
                  if (standerColor == colorList[i])
                      li.IsSelected= true;
                  cb.Items.Add(li);
            }        
        }

        /// <summary>
        /// Works like LoadLineColor, but every preview is drawn in black. Selection compares the
        /// LineKind converted from each style string with linkKind, not the strings themselves.
        /// </summary>
        public static void LoadLineStyle(ComboBox cb, LineKind linkKind)
        {
            for (int i = 0; i < styleList.Length; i++)
            {
                var line=LineElement.CreateLineControl(2, "Black", styleList[i]);
                  ComboBoxItem li=new ComboBoxItem();
                li.Height = 20;
                li.Content = line;
                if (linkKind == LineElement.ConvertToLineKind(styleList[i]))
                      li.IsSelected = true;
                  cb.Items.Add(li);
            }
        }
      

        private static string[] colorList = new string[] 
            { "#FF000000", //Black
              "#FF8B0000",//DarkRed
             "#FFFF0000",//Red
            "#FFFFA500",//Orange
             "#FFFFFF00",//Yellow
               "#FF90EE90",//LightGreen
              "#FF008000",//Green
              "#FFADD8E6",//LightBlue
                "#FF0000FF",//Blue
               "#FF00008B",//DarkBlue
               "#FF800080",//Purple
            };
     

        private static string[] styleList = new string[] {
            "1,0",
            "3,1",
            "1,1",
            "5,1,1,1",
            "5,1,1,1,1,1" };

        public static void CheckControlSize(NumberEdit edtWidth, NumberEdit edtHeight)
        {
            CheckValueIsNullOrEmpty(edtWidth.Text, "宽度");
            CheckValueIsNullOrEmpty(edtHeight.Text, "高度");
        }

        /// <summary>
        /// Throws AbortException with the caption put in front of the message. Text made only of
        /// spaces is not empty, so it passes.
        /// </summary>
        public static void CheckValueIsNullOrEmpty(string value,string caption) 
        {
            if (string.IsNullOrEmpty(value))
                throw new AbortException(caption+"输入非法，输入值不能为空!");
        }
    }
}
