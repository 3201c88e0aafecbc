/*
 * Writes XML-style markup into a StringBuilder, with optional space indentation and line breaks. A
 * stack tracks open elements. Calls must go begin tag, then attributes, then text or child tags,
 * then end tag. _newElem marks a start tag whose ">" is still unwritten, so closing it at once
 * gives a self-closing tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Galbenia.Windows.Gaml
{
    class XamlTextWriter
    {
        private class XmlNode
        {
            internal string TagName;
            /// <summary>
            /// Set when a child begin tag is written. It decides how the end tag is indented.
            /// </summary>
            internal bool HasChildren;
        }

        private StringBuilder buffer;
        private Stack<XmlNode> nodeStack = new Stack<XmlNode>();
        private bool indenting;
        /// <summary>
        /// True from a begin tag until the first text, child or end tag. Attributes are accepted
        /// only while it is true.
        /// </summary>
        private bool _newElem;
        /// <summary>
        /// Grows by 2 per open element and is used as the count of indent spaces.
        /// </summary>
        private int _depth;

        public XamlTextWriter(StringBuilder buffer, bool indenting)
        {
            this.buffer = buffer;
            this.indenting = indenting;
        }

        public bool Indenting
        {
            get { return indenting; }
        }

        public void Write(string str)
        {
            // With a null buffer every write does nothing.
            if (buffer != null)
            {
                buffer.Append(str);
            }
        }

        public void WriteIdent()
        {
            // Appends one space when indenting. Otherwise the null string adds nothing.
            Write(null, 1);
        }

        private void Write(string str, int depth)
        {
            // depth is a count of spaces: depth 4 and "<A" give "    <A".
            string realStr = indenting ? new string(' ', depth) + str : str;
            Write(realStr);
        }

        public void WriteText(string str)
        {
            // Closes a pending start tag without a line break, so text follows ">" on the same
            // line.
            AttrCheck(false);
            Write(str);
        }

        public void WriteLine()
        {
            WriteNewLine(true);
        }

        private void WriteNewLine(bool newLine)
        {
            if (newLine && indenting) Write(Environment.NewLine);
        }

        private void AttrCheck(bool newLine)
        {
            if (_newElem)
            {
                Write(">");
                WriteNewLine(newLine);
            }

            _newElem = false;
        }

        private static String AttributeQuote(String value)
        {
            // Ampersands, less-than signs and double quotes are escaped, because the value is always
            // written inside double quotes.
            return value.Replace("&", "&amp;").Replace("<", "&lt;").Replace("\"", "&quot;");
        }

        private void DoWriteBeginTag(string tagName, int depth, bool newLine)
        {
            AttrCheck(newLine);
            Write("<" + tagName, depth);
            // Raised after the tag is written, so its children indent 2 more than it.
            _depth += 2; //内容相对tag加一级缩进
            XmlNode topNode;
            if (nodeStack.Count > 0)
            {
                topNode = nodeStack.Peek();
                if (!topNode.HasChildren)
                {
                    topNode.HasChildren = true;
                  
                }
            }
            topNode = new XmlNode();
            topNode.TagName = tagName;
            topNode.HasChildren = false;
            nodeStack.Push(topNode);
            _newElem = true;
        }

        private void DoWriteEndTag(int depth, bool newLine)
        {
            if (nodeStack.Count == 0)
            {
                throw new InvalidOperationException();
            }

            XmlNode node = nodeStack.Pop();

            // Nothing was written since the begin tag, so it is closed in place: begin "A" then
            // end gives "<A />".
            if (_newElem) //空tag
            {
                Write(" />");
            }
            else
            {
                //如果仅有一个标签，则闭合标签不缩进
                depth = node.HasChildren ? depth - 2 : 0;
                string realEndTag = "</" + node.TagName + ">";

                Write(realEndTag, depth);
            }

            WriteNewLine(newLine);
            _newElem = false;
            // Restores the depth the matching begin tag had before it raised it.
            _depth -= 2;

        }

        public void WriteBeginTag(string tagName)
        {
            DoWriteBeginTag(tagName, _depth, true);
        }

        public void WriteEndTag()
        {
            DoWriteEndTag(_depth, true);
        }

        public void WriteAttribute(string name, string value)
        {
            name = name.Trim();
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            string str = " " + name + "=\"" + AttributeQuote(value) + "\"";
            // Needs an open start tag that no text or child has closed yet.
            if (nodeStack.Count > 0 && _newElem)
            {
                Write(str);
            }
            else
            {
                throw new InvalidOperationException(string.Format("写属性{0} 时标签已完成", str));
            }
        }

        public void WriteAttribute(string name, int value)
        {
            WriteAttribute(name, value.ToString());
        }

        public void WriteAttribute(string name, bool value)
        {
            WriteAttribute(name, value ? "true" : "false");
        }
    }
}
