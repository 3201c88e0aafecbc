/*
 * Converts a GAML form description into XAML text in one pass over an XmlReader. ToXaml resets all
 * per-run state and parses the source. Each non-root element is written straight into a body
 * buffer with a library-prefixed tag name. The root c:Form's attributes are held until its end
 * tag, when the root tag, xmlns declarations for the tag libraries seen, a RootPanel wrapper and
 * the buffered body are written together. Attribute values that parse as expressions, and On*
 * event attributes, are left out of the XAML; expressions go into ExpressionList, keyed by a given
 * or generated control name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Galbenia.Collections;
using Galbenia.Common;
using Galbenia.Windows.Common;
using Galbenia.Windows.Controls;

namespace Galbenia.Windows.Gaml
{
	internal class Gaml
	{
		/// <summary>
		/// Source GAML text; it is read anew by every ToXaml call.
		/// </summary>
		private readonly string gaml;
		/// <summary>
		/// Position of the element being processed; GamlError and the catch in Parse(TextReader)
		/// report these.
		/// </summary>
		private int lineNumber;
		private int linePosition;
		/// <summary>
		/// Position of the root's ActionType attribute, swapped into lineNumber/linePosition while
		/// the root tag is written so form-type errors point at it.
		/// </summary>
		private int actionTypeLineNumber;
		private int actionTypeLinePosition;
		private StringBuilder rootBuffer;
		private XamlTextWriter rootWriter;
		/// <summary>
		/// Body XAML is buffered separately because the root tag can only be written after all
		/// children, once every used tag library is known.
		/// </summary>
		private StringBuilder bodyBuffer;
		private XamlTextWriter bodyWriter;
		/// <summary>
		/// Open elements, with the root at the bottom; an element's own node is pushed only after
		/// its attributes are written, so Peek during attribute handling yields the parent.
		/// </summary>
		private Stack<GamlNode> nodeStack;
		private XmlAttributes rootAttributes;
		private bool hasEvent;
		private IList<TagLibrary> usedTagLibraries;
		/// <summary>
		/// Explicit Name values already claimed, mapped to the tag that claimed them; a repeat
		/// raises a GamlError.
		/// </summary>
		private IDictionary<string, string> uniqueControlNames;
		/// <summary>
		/// Per-base-name counters for generated names: this one serves controls with On* events
		/// ("__" prefix), the next serves expression-only controls ("___" prefix), so the two
		/// numberings run independently.
		/// </summary>
		private IDictionary<string, int> newControlNames;
		private IDictionary<string, int> newControlNamesForExprOnly;
		private ExpressionList expressionList;
		private IList<string> assemberies;
		private IExpressionFactory expressionFactory = new GalbeniaExpressionFactory();
		private bool debugging = true;
		internal const string cGalbeniaWindowsControls = "Galbenia.Windows.Controls";

		private Type actionType;

		private const string cActionTypeAttr = "ActionType";
		// 由action根据url路径推断出的表单类型的命名空间
		private string urlNamespace;
		private Assembly actionAsembly;

		public Gaml(string gaml)
		{
			this.gaml = gaml;
		}

		private void Parse(TextReader input)
		{
			try
			{
					using (input)
					{
						// Ignoring whitespace and comments leaves only elements and text for the
						// converter; any remaining text is rejected by Characters.
						XmlReaderSettings settings = new XmlReaderSettings();
						settings.IgnoreWhitespace = true;
						settings.IgnoreComments = true;
						XmlReader reader = XmlReader.Create(input, settings);
						Parse(reader);
					}
			}
			catch (GamlException ex)
			{
				// GAML解析出错就给行号
				if (ex.LineNumber == 0)
				{
					ex.LineNumber = lineNumber;
				}
				if (ex.LinePosition == 0)
				{
					ex.LinePosition = linePosition;
				}
				throw;
			}
			catch (Exception ex)
			{
				// Any other failure, including the InvalidOperationException from EndElement,
				// surfaces as a GamlException.
				throw new GamlException(ex);
			}
		}

		private void Parse(XmlReader reader)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						// Element data and IsEmptyElement are captured before
						// MoveToFirstAttribute, since once the reader sits on an attribute these
						// members describe the attribute instead.
						string namespaceURI = reader.NamespaceURI;
						string localName = reader.LocalName;
						string qName = reader.Name;
						bool isEmptyElement = reader.IsEmptyElement;
						IXmlLineInfo lineInfo = reader as IXmlLineInfo;
						// Line info is taken at each element start, so errors raised while
						// converting its attributes report this element.
						lineNumber = lineInfo.LineNumber;
						linePosition = lineInfo.LinePosition;
						XmlAttributes attributes = new XmlAttributes();
						if (reader.MoveToFirstAttribute())
						{
							do
							{
								string propName = reader.Name;
								#region 异常检查
								// Only the root element's ActionType position is kept; the same
								// attribute on a nested element is an ordinary attribute.
								if (nodeStack.Count == 0 && propName == cActionTypeAttr)
								{
									actionTypeLineNumber = lineInfo.LineNumber;
									actionTypeLinePosition = lineInfo.LinePosition;
								}
								#endregion
								attributes.Add(propName, reader.Value);
							}
							while (reader.MoveToNextAttribute());
						}
						StartElement(namespaceURI, localName, qName, attributes);
						// Self-closing elements produce no EndElement node, so the end is handled
						// here to keep nodeStack balanced.
						if (isEmptyElement)
						{
							EndElement(qName);
						}
						break;
					case XmlNodeType.EndElement:
						EndElement(reader.Name);
						break;
					// Any text or CDATA content is rejected, since Characters always throws.
					case XmlNodeType.CDATA:
					case XmlNodeType.Text:
						Characters(reader.Value);
						break;
					case XmlNodeType.Attribute:
						break;
					case XmlNodeType.Whitespace:
						break;
					case XmlNodeType.SignificantWhitespace:
						break;
				}
			}
		}

		private void StartElement(string namespaceURI, string localName, string qName, XmlAttributes attributes)
		{
			TagInfo tagInfo = null;
			string controlName = null;
			#region 标签转换
			// The root writes nothing yet: its attributes wait in rootAttributes until EndElement
			// empties the stack.
			if (nodeStack.Count == 0)
			{
				// 根标签
				if (namespaceURI != cGalbeniaWindowsControls || localName != "Form")
					this.GamlError("请修改根标签“{0}”({1})为“c:Form”", localName, namespaceURI);

				rootAttributes = attributes;
			}
			else
			{
				// Children are written immediately; GetTagName also registers the tag's library
				// and assemblies for the root's xmlns list and for Assemblies.
				bodyWriter.WriteBeginTag(GetTagName(namespaceURI, localName, out tagInfo));
				WriteAttributes(bodyWriter, attributes, false, localName, out controlName);
			}
			#endregion
			GamlNode parentNode;
			if (nodeStack.Count > 0)
			{
				parentNode = nodeStack.Peek();
				parentNode.ChildCount++;
			}
			// The root node keeps a null ControlName and TagInfo.
			GamlNode node = new GamlNode();
			node.TagName = localName;
			node.ControlName = controlName;
			node.TagInfo = tagInfo;
			node.ChildCount = 0;
			nodeStack.Push(node);
		}

		private void EndElement(string qName)
		{
			if (nodeStack.Count == 0)
			{
				throw new InvalidOperationException();
			}
			// Popping the last node means the root closed, which triggers assembly of the whole
			// output into rootBuffer.
			GamlNode node = nodeStack.Pop();
			if (nodeStack.Count == 0)
			{
				// 根标签
				this.WriteRootTag(node.ChildCount);
			}
			else
			{
				bodyWriter.WriteEndTag();
			}
		}

		private void WriteRootTag(int childCount)
		{
			#region 标签转换
			lineNumber = actionTypeLineNumber;
			linePosition = actionTypeLinePosition;
			string formXmlnsPrefix, formTypeName, formNamespace, formAssembly;
			const string xmlns_s = "xmlns";
			const string xmlns_colon = xmlns_s + ":";
			// ActionType is removed before WriteAttributes so it never appears in the XAML; with
			// it, the root becomes a __app-prefixed tag of the form type derived from the action
			// class.
			if (rootAttributes.ContainsKey(cActionTypeAttr))
			{
				// 设置表单action类型
				string actionTypeName = rootAttributes[cActionTypeAttr];
				rootAttributes.Remove(cActionTypeAttr);
				GetFormInfo(actionTypeName, out formTypeName, out formNamespace, out formAssembly);
				rootWriter.WriteBeginTag("__app:" + formTypeName);
				WriteXmlns("__app", formNamespace, formAssembly);
			}
			else
			{
				rootWriter.WriteBeginTag("c:Form");
			}
			// This call uses the two-argument overload, so the default xmlns is written as a plain
			// URI rather than a clr-namespace.
			WriteXmlns(xmlns_s, "http://schemas.microsoft.com/winfx/2006/xaml/presentation");
			WriteXmlns("xmlns:x", "http://schemas.microsoft.com/winfx/2006/xaml");
			// Includes DefaultTagLibrary, seeded by ToXaml, plus every library GetTagName met in
			// the body.
			foreach (TagLibrary library in usedTagLibraries)
			{
				WriteXmlns(library.XmlnsPrefix, library.Namespace, library.Assembly);
			}
			string controlName;
			WriteAttributes(rootWriter, rootAttributes, true, null, out controlName);
			bool wrapPanel = true;
			if (wrapPanel)
			{
				// 添加根面板
				rootWriter.WriteBeginTag("c:RootPanel");
				string fullWindow = rootAttributes.GetValue("FullWindow");
				bool isFullWindow = string.Equals("true", fullWindow, StringComparison.OrdinalIgnoreCase);
				// Example: FullWindow="True" stretches both ways; a form with only Width set gets
				// HAlign=Stretch and no VAlign.
				if (isFullWindow || !string.IsNullOrEmpty(rootAttributes.GetValue("Width")))
				{
					rootWriter.WriteAttribute("HAlign", "Stretch");
				}
				if (isFullWindow || !string.IsNullOrEmpty(rootAttributes.GetValue("Height")))
				{
					rootWriter.WriteAttribute("VAlign", "Stretch");
				}
			}
			string bodyXml = bodyBuffer.ToString();
			if (rootWriter.Indenting)
			{
				bodyXml = Environment.NewLine + bodyXml;
			}
			// The buffered body is emitted inside RootPanel through WriteText, after the root's
			// own attributes.
			rootWriter.WriteText(bodyXml);
			if (wrapPanel)
			{
				rootWriter.WriteEndTag();
			}
			rootWriter.WriteEndTag();		// Form|用户表单
			// actionType is set only by GetFormInfo, so any On* attribute in a form without
			// ActionType fails here, after the XAML is built.
			if(hasEvent&&actionType==null)
			{
				this.GamlError("没有ActionType属性的表单不支持事件");
			}
			#endregion
		}

		/// <summary>
		/// Example: prefix c, namespace N and assembly A give xmlns:c="clr-namespace:N;assembly=A".
		/// </summary>
		private void WriteXmlns(string xmlnsPrefix, string _namespace, string assembly)
		{
			string name = "xmlns:" + xmlnsPrefix;
			string value = string.Format("clr-namespace:{0};assembly={1}", _namespace, assembly);
			WriteXmlns(name, value);
		}

		/// <summary>
		/// Each declaration ends with a new line and indent, placing successive xmlns attributes on
		/// separate lines.
		/// </summary>
		private void WriteXmlns(string name, string value)
		{
			rootWriter.WriteAttribute(name, value);
			rootWriter.WriteLine();
			rootWriter.WriteIdent();
		}

		private void WriteAttributes(XamlTextWriter writer, XmlAttributes attributes, bool isRoot, string tagName, out string controlName)
		{
			// 属性转换分三步：
			// 0、确定标签name
			// 1、解析表达式
			// 2、写出属性

			// 寻找ServerContextPropName
			string serverContextPropName = null;
			// The tag's ServerContextPropName attribute is written as-is even when its value
			// parses as an expression.
			if (!isRoot)
			{
				TagInfo tagInfo = TagLibrary.FindTagInfo(tagName);
				if (tagInfo != null)
				{
					serverContextPropName = tagInfo.ServerContextPropName;
				}
			}

			bool hasExpr = false;
			controlName = null;
			bool controlNameIsValid = false;
			#region 是否有事件方面的处理
			IExpression expr;
			bool controlHasEvent = false;

			// A first pass only checks for an On* attribute, because whether the control has
			// events must be known before a name is generated: it picks the prefix and counter in
			// GetNewControlName.
			foreach (KeyValuePair<string, string> item in attributes)
			{
				KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)item;
				string propName = kvp.Key;
				if (IsXmlns(propName))
				{
					// XMLNS没有控件引用就提前写入
					continue;
				}
				else if (propName.StartsWith("On"))        // 是事件
				{
					this.hasEvent = true;
					controlHasEvent = true;
					break;
				}
			}
			#endregion

			#region 写属性
			foreach (KeyValuePair<string, string> item in attributes)
			{
				KeyValuePair<string, string> kvp = (KeyValuePair<string, string>)item;
				string propName = kvp.Key;
				string value = kvp.Value;
				if (IsXmlns(propName))
				{
					// XMLNS没有控件引用就提前写入
					continue;
				}
				else
				{
					bool writeAttr = true;
					// Event attributes are dropped from the XAML but still force the control to
					// get a name below.
					if (propName.StartsWith("On"))        // 是事件
					{
						hasExpr = true;
						writeAttr = false;
					}
					else if (ParseExpression(value, out expr) && propName != serverContextPropName)    // 是表达式
					{
						hasExpr = true;
						writeAttr = false;
						// Naming happens before AddExpression so the expression records the
						// control; the first call fixes the name and later calls keep it. On the
						// root controlName stays null.
						if (!isRoot)
						{
							GetControlName(tagName, attributes, ref controlName, ref controlNameIsValid, controlHasEvent);
						}
						AddExpression(controlName, propName, expr);
					}
					if (writeAttr)
					{
						WriteAttribute(writer, propName, value);
					}
				}
			}

			if (!isRoot)
			{
				if (hasExpr)
				{
					// Gives event-only controls a name too; controlNameIsValid becomes true only
					// when the name was generated, so only generated names are added here, while
					// an explicit Name goes through the loop like any attribute.
					GetControlName(tagName, attributes, ref controlName, ref controlNameIsValid, controlHasEvent);
					if (controlNameIsValid)
					{
						writer.WriteAttribute(cControlNameKey, controlName);
					}
				}
				// Without expressions the explicit Name is still recorded on the node, without the
				// uniqueness check, so children inside a container can build their generated names
				// from it.
				if (controlName == null && attributes.ContainsKey(cControlNameKey))
				{
					controlName = attributes[cControlNameKey];
				}
			}
			#endregion
		}

		/// <summary>
		/// Matches both xmlns and xmlns:prefix; such attributes are never copied to the output,
		/// since WriteRootTag writes its own declarations.
		/// </summary>
		private static bool IsXmlns(string propName)
		{
			return propName.StartsWith("xmlns");
		}

		private static void WriteAttribute(XamlTextWriter writer, string propName, string value)
		{
			#region 标签转换
			// 找出Xml的命名空间
			int i = propName.IndexOf('.');
			// A dotted name such as Owner.Prop is treated as an attached property and prefixed
			// with the xmlns prefix of the library owning Owner; a leading dot (i == 0) is left
			// alone.
			if (i > 0)
			{
				string tagName = propName.Substring(0, i);
				TagLibrary lib = TagLibrary.GetTagLibrary(tagName);
				propName = lib.XmlnsPrefix + ":" + propName;
			}
			#endregion
			// propName is already prefixed here, so attached properties never match the
			// translatable names in TranslatePropValue.
			writer.WriteAttribute(propName, TranslatePropValue(propName, value));
		}

		internal static string TranslatePropValue(string propName, string value)
		{
			// Only Label, Caption, Text, Title and SummaryLabel are localized: first through the
			// translation table when one is set, then always through UIUtils.ConvertLanguage.
			if (propName != "Label" && propName != "Caption" && propName != "Text"
				&& propName != "Title" && propName != "SummaryLabel")
				return value;
			if(ClientSettings.TranslationTable != null) 
				value = DoTranslatePropValue(ClientSettings.TranslationTable, value);
			value = UIUtils.ConvertLanguage(value);
			return value;
		}

		private static string DoTranslatePropValue(IHashObject table, string value)
		{
			object o;
			// Missing keys and null entries return the value unchanged.
			if (table.TryGetValue(value, out o) && o != null)
			{
				return o.ToString();
			}
			return value;
		}

		internal static string TranslateTextValue(string value)
		{
			// Unlike TranslatePropValue, the dictionary table is used only when there is no
			// translation table, and ConvertLanguage is not applied.
			if (ClientSettings.TranslationTable != null)
				return DoTranslatePropValue(ClientSettings.TranslationTable, value);
			if (ClientSettings.DictionaryTable != null)
				return DoTranslatePropValue(ClientSettings.DictionaryTable, value);
			return value;
		}

		private void AddExpression(string controlName, string propName, IExpression expression)
		{
			ExpressionInfo info = new ExpressionInfo(controlName, propName, expression);
			this.expressionList.Add(info);
		}


		private const string cControlNameKey = "Name";

		private void GetControlName(string tagName, XmlAttributes attributes, ref string name, ref bool needWriteName, bool controlHasEvent)
		{
			// Resolution order: an already-resolved name wins; otherwise an explicit Name, checked
			// for uniqueness; otherwise a generated name, which sets needWriteName so the caller
			// adds a Name attribute.
			if (name != null)
			{
			}
			else if (attributes.ContainsKey(cControlNameKey))
			{
				name = attributes[cControlNameKey];
				CheckUniqueControlName(name, tagName);
			}
			else
			{
				// 没有名称,自动创建名称
				name = GetNewControlName(tagName, controlHasEvent);
				needWriteName = true;
			}
		}

		private void CheckUniqueControlName(string name, string tagName)
		{
			if (uniqueControlNames.ContainsKey(name))
			{
				this.GamlError("名称“{0}”已经被标签“{1}”使用，不能重复使用", name, tagName);
			}
			uniqueControlNames.Add(name, tagName);
		}

		private string GetNewControlName(string tagName, bool controlHasEvent)
		{
			// Example: tag TextBox, no container parent, expression-only: base textBox gives
			// ___textBox1, then ___textBox2 for the next such tag. Under a UIObjectContainer named
			// grid the base becomes 卍grid卍textBox, so numbering runs per container.
			string name = tagName.Substring(0, 1).ToLower() + tagName.Substring(1);
			if (nodeStack.Count > 0)
			{
				GamlNode parent = GetParentNode(tagName);
				if (parent.TagInfo != null && parent.TagInfo.IsUIObjectContainer)
				{
					// A container without a name leaves nothing to build the child's name from, so
					// it is an error.
					if (parent.ControlName == null)
						this.GamlError("标签“{0}”必须设 Name 属性", parent.TagName);
					name = "卍" + parent.ControlName + "卍" + name;
				}
			}

			IDictionary<string, int> newControlNames_ = controlHasEvent ? newControlNames : newControlNamesForExprOnly;
			string s_ = controlHasEvent ? "__" : "___";

			int n;
			if (!newControlNames_.ContainsKey(name))
			{
				n = 1;
			}
			else
			{
				n = newControlNames_[name] + 1;
			}
			newControlNames_[name] = n;
			return s_ + name + n;
		}

		private GamlNode GetParentNode(string tagName)
		{
			GamlNode parent = nodeStack.Peek();
			// Tags ending in Column look past a non-container direct parent to the nearest
			// UIObjectContainer on the stack, enumerated from the top; if none is found the direct
			// parent is kept.
			if (tagName.EndsWith("Column"))
			{
				if (parent == null || !IsDataGrid(parent))
				{
					foreach (GamlNode node in nodeStack)
					{
						if (IsDataGrid(node))
						{
							parent = node;
							break;
						}
					}
				}
			}
			return parent;
		}

		private static bool IsDataGrid(GamlNode node)
		{
			return node.TagInfo != null && node.TagInfo.IsUIObjectContainer;
		}

		private bool ParseExpression(string text, out IExpression expression)
		{
			// A null result means the value is plain text and is written unchanged.
			expression = CompositeExpression.Parse(text, expressionFactory);
			return expression != null;
		}

		/// <summary>
		/// Set before ToXaml: qualifies an ActionType given without namespace and restricts
		/// qualified ones to this namespace.
		/// </summary>
		public string NamespaceFromUrl
		{
			get { return urlNamespace; }
			set { urlNamespace = value; }
		}

		public Assembly ActionAssembly
		{
			get { return actionAsembly; }
			set { actionAsembly = value; }
		}

		private void GetFormInfo(string actionTypeName, out string formTypeName, out string formNamespace, out string formAssembly)
		{
			// Example: with NamespaceFromUrl A.B, ActionType Foo becomes A.B.Foo and X.Foo is
			// rejected. The type is loaded from ActionAssembly, or Form.DefaultAssembly when
			// unset, must derive from PageAction, and the first generic argument of its base class
			// supplies the form's name and namespace.
			int i = actionTypeName.LastIndexOf('.');
			if (i < 0)
			{
				// 没有命名空间
				if (NamespaceFromUrl == null)
				{
					this.GamlError("ActionType“{0}”没有指定命名空间", actionTypeName);
				}
				else
				{
					actionTypeName = NamespaceFromUrl + '.' + actionTypeName;
				}
			}
			else
			{
				string actionTypeNamespace = actionTypeName.Substring(0, i);
				if (NamespaceFromUrl != null && actionTypeNamespace != NamespaceFromUrl)
				{
					this.GamlError("ActionType“{0}”命名空间不对，必须是“{1}”", actionTypeName, NamespaceFromUrl);
				}
			}
			Assembly assembly = ActionAssembly ?? Form.DefaultAssembly;
			actionType = assembly.GetType(actionTypeName);
			if (actionType == null)
				this.GamlError("找不到Action类 " + actionTypeName);
			if (!typeof(PageAction).IsAssignableFrom(actionType) || actionType.BaseType == null)
				this.GamlError("不支持的Action类 " + actionType.Name);
			Type[] argTypes = actionType.BaseType.GetGenericArguments();
			if (argTypes.Length == 0)
				this.GamlError("Action类 " + actionTypeName + " 没有定义表单");
			Type modernType = argTypes[0];
			formTypeName = modernType.Name;
			formNamespace = modernType.Namespace;
			// The assembly name comes from the assembly searched for the action, not from the form
			// type.
			formAssembly = ReflectionUtils.GetAssemblyName(assembly);
		}

		private string GetTagName(string namespaceURI, string tagName, out TagInfo tagInfo)
		{
			// 找出Xml命名空间
			TagLibrary lib = TagLibrary.GetTagLibrary(tagName);
			// Each library's xmlns and assembly are recorded once; a tag's extra assemblies are
			// added only if absent.
			if (!usedTagLibraries.Contains(lib))
			{
				usedTagLibraries.Add(lib);
				assemberies.Add(lib.Assembly);
			}
			tagInfo = TagLibrary.FindTagInfo(tagName);
			if (tagInfo != null)
			{
				IList<string> asms = tagInfo.Assemblies;
				foreach (string asm in asms)
				{
					if (!assemberies.Contains(asm))
					{
						assemberies.Add(asm);
					}
				}
			}
			return lib.XmlnsPrefix + ":" + tagName;
		}

		private void Characters(string text)
		{
			this.GamlError("不支持嵌入文本“{0}”", text);
		}

		/// <summary>
		/// Both overloads always throw, so code after a GamlError call runs only when no error
		/// occurs.
		/// </summary>
		private void GamlError(string format, params object[] args)
		{
			GamlError(string.Format(format, args));
		}

		private void GamlError(string message)
		{
			throw new GamlException(message, lineNumber, linePosition);
		}

		public string ToXaml()
		{
			// All per-run state is rebuilt first so one instance can convert again; ActionType,
			// ExpressionList and Assemblies are null until the first call.
			actionType = null;
			hasEvent = false;
			rootBuffer = new StringBuilder();
			rootWriter = new XamlTextWriter(rootBuffer, debugging);
			bodyBuffer = new StringBuilder();
			bodyWriter = new XamlTextWriter(bodyBuffer, debugging);
			nodeStack = new Stack<GamlNode>();
			rootAttributes = null;
			usedTagLibraries = new List<TagLibrary>();
			// The default library is always in the xmlns list, whether or not the body uses it.
			usedTagLibraries.Add(DefaultTagLibrary.Instance);
			assemberies = new List<string>();
			uniqueControlNames = new Dictionary<string, string>();
			newControlNames = new Dictionary<string, int>();
			newControlNamesForExprOnly = new Dictionary<string, int>();
			expressionList = new ExpressionList();

			Parse(new StringReader(gaml));
			return rootBuffer.ToString();
		}

		/// <summary>
		/// Read when ToXaml creates the writers, so a change applies to the next run.
		/// </summary>
		public bool Debugging
		{
			get { return debugging; }
			set { debugging = value; }
		}

		public Type ActionType
		{
			get { return actionType; }
		}

		public ExpressionList ExpressionList
		{
			get { return expressionList; }
		}

		public IList<string> Assemblies
		{
			get { return assemberies; }
		}

		#region inner class
		/// <summary>
		/// TagInfo and ControlName stay null for the root and for tags without TagInfo or name;
		/// ControlName feeds the generated names of children in containers.
		/// </summary>
		private class GamlNode
		{
			internal TagInfo TagInfo;
			internal string TagName;
			internal string ControlName;
			internal int ChildCount;
		}
		#endregion
	}
}
