/*
 * Maps objects to XML and back by reflection. Each object becomes an element named by its tag
 * name, simple-typed properties become attributes, and list or complex properties become child
 * elements. Serialize walks the object graph in two passes per object, writing attributes first
 * and child elements second, and omits values equal to their default. Deserialize first builds a
 * map from tag names to types, taken from the exported types of the requested type's assembly.
 * Parse then streams the reader with a stack of open objects, so each element becomes a property
 * value, list item or content item of its parent, is filled from its attributes and is validated
 * when it closes. _lineNumber and _linePosition follow the current start tag, so errors raised
 * through ThrowError and exceptions caught in Deserialize carry a location.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;

namespace Galbenia.Serialization.Xml
{
    /// <summary>
    /// XML序列化器
    /// </summary>
    public class XmlSerializer
    {
        /// <summary>
        /// 标签名和类的映射
        /// </summary>
        IDictionary<string, Type> tagNameMap;

        /// <summary>
        /// 解析XML过程中 当前XML文本所在的行号
        /// </summary>
        private int _lineNumber;

        /// <summary>
        /// 解析XML过程中 当前XML文本所在位置
        /// </summary>
        private int _linePosition;

        /// <summary>
        /// 对象与其ContentList属性的缓存
        /// </summary>
        private IDictionary<object, IList> contentListCache = new Dictionary<object, IList>();

        /// <summary>
        /// 序列化对象 
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <returns>序列化后的XML字符串</returns>
        public string Serialize(object obj)
        {
            StringBuilder syncTarget = new StringBuilder();
            Serialize(obj, syncTarget);
            return syncTarget.ToString();
        }

        /// <summary>
        /// 序列化对象
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <param name="output">将序列化后的xml写入到output中</param>
        public void Serialize(object obj, StringBuilder output)
        {
            // Only a null root is rejected here; null property values and null list items further
            // down are skipped rather than written.
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            // 编码器设置
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.IndentChars = "  ";
            // Output starts directly with the root element, indented two spaces per level;
            // Deserialize reads it back with whitespace ignored.
            settings.OmitXmlDeclaration = true;

            // Disposing the writer flushes the remaining text, so output is complete only once
            // this block ends.
            using (XmlWriter writer = XmlWriter.Create(output, settings))
            {
                writer.WriteStartDocument();
                SerializeObject(obj, writer);
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// 当反序列化/序列化出现错误时使用的文件名
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// 将XML文本反序列化为对象
        /// </summary>
        /// <typeparam name="T">反序列化后的对象类型</typeparam>
        /// <param name="input">xml文本</param>
        /// <returns>反序列化后的对象 </returns>
        public T Deserialize<T>(string input)
        {
            // The cast sits outside Deserialize's try, so a type mismatch surfaces as
            // InvalidCastException rather than XmlSerializerException.
            return (T)Deserialize(input, typeof(T));
        }

        /// <summary>
        /// 将XML文本反序列化为对象
        /// </summary>
        /// <param name="input">xml文本</param>
        /// <param name="type">反序列化后的类型</param>
        /// <returns>反序列化后的对象</returns>
        private object Deserialize(string input, Type type)
        {
            // An empty string is rejected with the same ArgumentNullException as null.
            if (string.IsNullOrEmpty(input))
            {
                throw new ArgumentNullException("input");
            }

            // The map is built once per serializer instance, from the assembly of the type passed
            // on the first call; later calls with another type reuse it.
            if (tagNameMap == null)
            {
                InitTagNameMap(type);
            }

            try
            {
                // 阅读器设置
                XmlReaderSettings settings = new XmlReaderSettings();
                // Indentation written by Serialize produces no nodes, so Parse sees mainly
                // elements, end elements and any real text.
                settings.IgnoreWhitespace = true;
                settings.IgnoreComments = true;
                using (XmlReader reader = XmlReader.Create(new StringReader(input), settings))
                {
                    return Parse(reader);
                }

            }
            catch (XmlSerializerException ex)
            {
                // Errors raised by ThrowError already carry a position; only fields still zero or
                // empty are filled, using the last start tag Parse recorded.
                if (ex.LineNumber == 0)
                {
                    ex.LineNumber = _lineNumber;
                }

                if (ex.LinePosition == 0)
                {
                    ex.LinePosition = _linePosition;
                }

                if (string.IsNullOrEmpty(ex.Filename))
                {
                    ex.Filename = Filename;
                }

                // Rethrows as XmlSerializerException
                throw;
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped, such as XmlException from the reader,
                // FormatException from a conversion or InvalidOperationException from
                // NotSupportedType; this constructor stores no line, so Message shows only an
                // inner XmlException's own position.
                throw new XmlSerializerException(ex);
            }
        }

        /// <summary>
        /// 初始化标签名和类的映射
        /// </summary>
        /// <param name="rootType">根类型</param>
        void InitTagNameMap(Type rootType)
        {
            if (rootType == null)
            {
                throw new ArgumentNullException("rootType");
            }

            tagNameMap = new Dictionary<string, Type>();
            // Only types visible outside rootType's assembly are registered, nested public types
            // included.
            Type[] types = rootType.Assembly.GetExportedTypes();
            foreach (Type type in types)
            {
                // 找到当前类型的标签名 
                string tagName = GetTagName(type);

                Type conflictType;
                // Two exported types with the same tag name, whether from the class name or from
                // XmlTagNameAttribute, abort the call; the position reported is zero, since no XML
                // has been read by this serializer yet.
                if (tagNameMap.TryGetValue(tagName, out conflictType))
                {
                    // 标签已经被注册
                    ThrowError("标签 {0} 已被注册为 {1}", tagName, conflictType.FullName);
                }

                tagNameMap.Add(tagName, type);
            }
        }

        /// <summary>
        /// 解析XML
        /// </summary>
        /// <param name="reader">xml inputstream</param>
        /// <returns>返回第一个对象，如果xml中读取出多个对象，则返回第一个</returns>
        object Parse(XmlReader reader)
        {
            // There is one entry per open element, null where a tag created no object, so pushes
            // and pops stay paired with start and end tags; the top entry is the parent of the
            // next element.
            Stack<object> needEndPop = new Stack<object>();
            // Start-tag positions of the open elements, for errors found when an element closes.
            Stack<int[]> startPositions = new Stack<int[]>();
            // The result is the first object created, normally the root; objects created later at
            // the top level are not returned.
            object firstObject = null;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        string tagName = reader.LocalName;
                        // IsEmptyElement is read before moving to the attributes, because it is
                        // false while the reader sits on an attribute.
                        bool isEmpty = reader.IsEmptyElement;

                        // 记录当前行号和位置（exception可能会用到）
                        IXmlLineInfo lineInfo = reader as IXmlLineInfo;
                        // The cast relies on readers from XmlReader.Create implementing
                        // IXmlLineInfo.
                        _lineNumber = lineInfo.LineNumber;
                        _linePosition = lineInfo.LinePosition;

                        XmlAttributes attrs = new XmlAttributes();
                        // Attributes are collected before the object exists, so DeserializeTo can
                        // set them all in one pass.
                        if (reader.MoveToFirstAttribute())
                        {
                            do
                            {
                                attrs.Add(reader.Name, reader.Value);
                            }
                            while (reader.MoveToNextAttribute());

                        }


                        object lastObject = null;
                        if (needEndPop.Count > 0)
                        {
                            // The parent is the object of the innermost open element; it is null
                            // at the top level or under an unrecognized tag.
                            lastObject = needEndPop.Peek();
                        }

                        // 尝试创建对象
                        // 如果 当前 tagName 在 tagNameMap 中没有注册为可反序列化的类，则返回null
                        object currentObject = TryCreateNewObject(lastObject, tagName);
                        // Pushed even when null, so the matching end tag pops this entry and not
                        // the parent's.
                        needEndPop.Push(currentObject);
                        // Kept alongside the object, so ValidateObject can report errors at this
                        // start tag even though it runs at the end tag.
                        startPositions.Push(new int[] { _lineNumber, _linePosition });
                        // Attribute values are applied before any child element is read; children
                        // are added to the object only after this point.
                        if (currentObject != null)
                        {
                            // 对象创建成功

                            // 反序列化对象
                            DeserializeTo(currentObject, attrs);

                            // 可能是IList的子对象
                            if ((lastObject is IList))
                            {
                                (lastObject as IList).Add(currentObject);
                            }

                            // 保存第一个对象
                            if (firstObject == null)
                            {
                                firstObject = currentObject;
                            }

                        }

                        // XmlReader reports no EndElement for a self-closing tag, so its entry is
                        // popped and validated here instead.
                        if (isEmpty)
                        {
                            // 空节点的情况
                            ValidateObject(needEndPop.Pop(), startPositions.Pop());
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // Validation runs after every child has been added to the object.
                        ValidateObject(needEndPop.Pop(), startPositions.Pop());
                        break;

                    case XmlNodeType.Text:
                    case XmlNodeType.CDATA:
                        // Text between tags has no property to map to, so it aborts the parse.
                        ThrowError("不支持嵌入文本“{0}”", reader.Value);
                        break;

                    // 忽略这些类型的节点
                    case XmlNodeType.Attribute:
                    // Read does not stop on attribute nodes, and these cases skip whatever
                    // whitespace the reader still reports; node types with no case, such as the
                    // XML declaration, are ignored as well.
                    case XmlNodeType.Whitespace:
                    case XmlNodeType.SignificantWhitespace:
                        break;
                }
            }

            // 返回反序列化后的对象
            return firstObject;
        }

        /// <summary>
        /// Required-property checks run once per element, after its attributes and children are set.
        /// Errors point at the element's start tag.
        /// </summary>
        private void ValidateObject(object obj, int[] startPosition)
        {
            // Entries for unrecognized tags are null and need no checks.
            if (obj == null)
            {
                return;
            }
            int lineNumber = _lineNumber;
            int linePosition = _linePosition;
            _lineNumber = startPosition[0];
            _linePosition = startPosition[1];
            // Any failure here throws, so the object's own Validate runs only after its NotEmpty
            // checks pass.
            ValidateNotEmptyProperties(obj);
            // 验证
            IValidation val = obj as IValidation;
            if (val != null)
            {
                // Errors raised through this serializer's ThrowError during Validate report the
                // element's start tag.
                val.Validate(new ValidationHelper(this, obj));
            }
            _lineNumber = lineNumber;
            _linePosition = linePosition;
        }

        /// <summary>
        /// 尝试创建标签对应的对象
        /// </summary>
        /// <param name="lastObject">上一个对象</param>
        /// <param name="tagOrPropName">标签名/属性名</param>
        /// <returns>对象创建成功 返回该对象 否则返回null</returns>
        object TryCreateNewObject(object lastObject, string tagOrPropName)
        {
            // At the top level, or under a tag that created nothing, the tag is read as a
            // registered type name.
            if (lastObject == null)
            {
                // 尝试创建类的对象
                return TryCreateInstance(tagOrPropName);
            }

            IList contentList = null;
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

            Type type = lastObject.GetType();
            // Lookup is by exact tag name and includes non-public instance properties.
            PropertyInfo pi = type.GetProperty(tagOrPropName, flags);
            if (pi != null)
            {
                Type propType = pi.PropertyType;
                // A list property element stands for the existing list, which is returned and
                // pushed so Parse adds each child to it. Example: for <Items><Column/></Items>,
                // the object's Items list is returned, then Column is created by tag name if
                // registered and added to that list.
                if (typeof(IList).IsAssignableFrom(propType))
                {
                    // List类型
                    object list = pi.GetValue(lastObject, null);
                    // The list is only taken from the property, never created here, so a null
                    // value is an error.
                    if (list == null)
                    {
                        ThrowError("“{0}.{1}”属性值为IList类型，该属性必须只读并且实例由类自己提供", type.Name, tagOrPropName);
                    }
                    return list;
                }
                else if (typeof(IDictionary).IsAssignableFrom(propType) ||
                    typeof(IEnumerable).IsAssignableFrom(propType)
                    )
                {
                    // 暂不支持的集合类型
                    NotSupportedType(propType);
                    return null;
                }
                // 其他类型
                else
                {
                    // Any other property type is built with its parameterless constructor and
                    // assigned at once, replacing the existing value; Parse applies its attributes
                    // afterwards.
                    object obj = Activator.CreateInstance(propType);
                    pi.SetValue(lastObject, obj, null);
                    return obj;
                }
            }
            else if (TryGetContentList(lastObject, out contentList))
            {
                // With no matching property, a parent marked with ContentPropertyAttribute
                // receives the element, created from its tag name, as a content item.
                object obj = TryCreateInstance(tagOrPropName);
                contentList.Add(obj);
                return obj;
            }

            // Otherwise the element is created from its tag name with no link to the parent,
            // unless the parent is a list, which Parse handles.
            return TryCreateInstance(tagOrPropName);
        }

        /// <summary>
        /// 尝试将lastObject当作一个“含有ContentPropertyAttribute标记”的对象获取其ContentList属性
        /// </summary>
        /// <param name="lastObject">上一个对象</param>
        /// <param name="contentList">对象的ContentList属性</param>
        /// <returns>获取其ContentList属性成功返回true 否则返回false（此时ContentList的值没有意义）</returns>
        bool TryGetContentList(object lastObject, out IList contentList)
        {
            // Results are cached per parent object, including null for unmarked types, so the
            // reflection runs once per object for the serializer's lifetime.
            if (!contentListCache.TryGetValue(lastObject, out contentList))
            {
                contentList = null;
                Type type = lastObject.GetType();
                // Inherited attributes count, and only the first instance is used.
                object[] attrs = type.GetCustomAttributes(typeof(ContentPropertyAttribute), true);
                if (attrs.Length > 0)
                {
                    ContentPropertyAttribute cpa = (ContentPropertyAttribute)attrs[0];
                    // The named property may be non-public, and its current value must already be
                    // an IList, because the serializer never creates content lists.
                    PropertyInfo pi = type.GetProperty(cpa.Name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                    if (pi != null)
                    {
                        Type propType = pi.PropertyType;
                        object listObj = pi.GetValue(lastObject, null);
                        contentList = listObj as IList;
                        if (contentList == null)
                        {
                            ThrowError("“{0}.{1}”属性值必须为IList类型，该属性必须只读并且实例由类自己提供", type.Name, cpa.Name);
                        }
                    }
                    else
                    {
                        ThrowError("“{0}.{1}”属性不存在", type.Name, cpa.Name);
                    }
                }

                // A type without the attribute stores null, so later calls return false at once.
                contentListCache[lastObject] = contentList;
            }



            return contentList != null;
        }

        /// <summary>
        /// 尝试根据标签名创建一个类型对象
        /// </summary>
        /// <param name="tagName">标签名</param>
        /// <returns>如果类型不存在 则返回null 否则返回创建后的对象</returns>
        object TryCreateInstance(string tagName)
        {
            Type type;
            // Unregistered tag names yield null rather than an error, so the element creates
            // nothing and its attributes are dropped.
            if (!tagNameMap.TryGetValue(tagName, out type))
            {
                return null;
            }
            // The registered type needs a parameterless constructor; a failure surfaces wrapped in
            // XmlSerializerException.
            return Activator.CreateInstance(type);
        }

        /// <summary>
        /// 反序列化元数据对象
        /// </summary>
        /// <param name="obj">要反序列化到的对象</param>
        /// <param name="attributes">对象的属性</param>
        void DeserializeTo(object obj, XmlAttributes attributes)
        {
            // Only writable simple-typed properties, non-public ones included, are filled from
            // attributes; list and complex properties come from child elements.
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

            Type type = obj.GetType();

            // 反序列化基本类型数据
            PropertyInfo[] props = type.GetProperties(flags);
            foreach (PropertyInfo prop in props)
            {
                string propName = prop.Name;
                Type propType = prop.PropertyType;

                // 不可写的属性则跳过它
                if (!prop.CanWrite)
                {
                    continue;
                }

                Type underlyingType;
                if (!IsSimpleType(propType, out underlyingType))
                {
                    continue;
                }

                // 取指定的值
                string specifiedValue;
                // Matching is by exact, case-sensitive property name; attributes that match no
                // property are ignored.
                if (!attributes.TryGetValue(propName, out specifiedValue))
                {
                    specifiedValue = null;
                }

                // 转型
                object convertedValue;
                // A missing attribute falls back to DefaultValueAttribute; with neither, the
                // property keeps whatever the constructor set. Example: an int Width with no
                // attribute and [DefaultValue(100)] becomes 100.
                if (GetXmlAttrValue(prop, underlyingType, specifiedValue, out convertedValue))
                {
                    prop.SetValue(obj, convertedValue, null);
                }
            }
            return;
        }

        /// <summary>
        /// Throws for the first writable property marked NotEmptyAttribute, inherited markings
        /// included, whose current value ValidationHelper.IsNullOrEmpty reports as empty.
        /// </summary>
        private void ValidateNotEmptyProperties(object obj)
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

            Type type = obj.GetType();

            PropertyInfo[] props = type.GetProperties(flags);
            foreach (PropertyInfo prop in props)
            {
                // Read-only properties are skipped, matching DeserializeTo, which cannot set them.
                if (!prop.CanWrite)
                {
                    continue;
                }

                if (prop.IsDefined(typeof(NotEmptyAttribute), true))
                {
                    object value = prop.GetValue(obj, null);
                    if (ValidationHelper.IsNullOrEmpty(value))
                        ThrowError("“{0}”必须指定“{1}”属性", obj.GetType().Name, prop.Name);
                }
            }

        }

        /// <summary>
        /// 获取指定类型的XML属性值
        /// </summary>
        /// <param name="member">类型定义的成员 DefaultValueAttribute将被检索</param>
        /// <param name="type">属性值类型</param>
        /// <param name="strValue">属性未指定时为null</param>
        /// <param name="value">解析后的属性值</param>
        /// <returns>指定了或者有DefaultValueAttribute时返回true 否则返回false</returns>
        static bool GetXmlAttrValue(MemberInfo member, Type type, string strValue, out object value)
        {
            value = null;

            // Byte and char arrays are refused outright, even when no value was given.
            if (type == typeof(byte[]) || type == typeof(char[]))
            {
                NotSupportedType(type);
            }

            // Null means the attribute was absent; an empty string is still converted.
            if (strValue != null)
            {
                if (type.IsEnum)
                {
                    try
                    {
                        // Parsing is case-sensitive and accepts member names, comma-separated
                        // names and numeric strings; an unknown name returns false, so the
                        // property keeps its current value and no default is applied.
                        value = Enum.Parse(type, strValue, false);
                    }
                    catch (ArgumentException)
                    {
                        return false;
                    }
                }
                else
                {
                    // 转型: numbers are read with a decimal point whatever the current culture,
                    // as GetPropStr writes them.
                    value = Convert.ChangeType(strValue, type, System.Globalization.CultureInfo.InvariantCulture);
                }
                return true;
            }

            // For an absent attribute, reports DefaultValueAttribute's value, which may be null,
            // or false when there is none.
            return GetDefaultValueFromAttribute(member, out value);
        }

        /// <summary>
        /// 抛出序列化异常 包含行号和位置信息
        /// </summary>
        /// <param name="format"></param>
        /// <param name="args"></param>
        private void ThrowError(string format, params object[] args)
        {
            ThrowError(string.Format(format, args));
        }

        /// <summary>
        /// 抛出序列化异常 包含行号和位置信息
        /// </summary>
        /// <param name="message"></param>
        internal void ThrowError(string message)
        {
            // Always throws, carrying the currently recorded start-tag position and this
            // serializer's Filename.
            throw new XmlSerializerException(message, _lineNumber, _linePosition, Filename);
        }

        /// <summary>
        /// 根据类型名找到标签名 
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>类型对应的标签名</returns>
        static string GetTagName(Type type)
        {
            // 自定义了标签名
            object[] attrs = type.GetCustomAttributes(typeof(XmlTagNameAttribute), false);
            // XmlTagNameAttribute is not inherited, so a subclass without its own attribute uses
            // its class name.
            return attrs.Length > 0 ? (attrs[0] as XmlTagNameAttribute).TagName : type.Name;
        }

        #region WriteFunctions

        /// <summary>
        /// 序列化元数据对象
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <param name="writer">XML输出流</param>
        void SerializeObject(object obj, XmlWriter writer)
        {
            // The tag comes from the runtime type, which lets Deserialize find the type again
            // through tagNameMap.
            Type type = obj.GetType();
            string tagName = GetTagName(type);
            SerializeObject(tagName, type, obj, writer);
        }

        /// <summary>
        /// 序列化元数据对象
        /// </summary>
        /// <param name="tagName">标签名</param>
        /// <param name="type">类型</param>
        /// <param name="obj">要序列化的对象</param>
        /// <param name="writer">XML输出流</param>
        void SerializeObject(string tagName, Type type, object obj, XmlWriter writer)
        {
            // 写开始标签
            writer.WriteStartElement(tagName);
            WriteProperties(obj, type, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// 写属性 ContentPropertyAttribute值不写外层元素
        /// </summary>
        /// <param name="obj">要写的对象</param>
        /// <param name="type">obj的类型</param>
        /// <param name="writer"> </param>
        void WriteProperties(object obj, Type type, XmlWriter writer)
        {
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

            // XmlWriter needs every attribute before any child element, so simple values are
            // written in the first pass and complex values in the second.
            PropertyInfo[] props = type.GetProperties(flags);

            // 先写简单类型属性
            foreach (PropertyInfo prop in props)
            {
                Type propType = prop.PropertyType;
                object value = prop.GetValue(obj, null);

                // 对象可以写么？
                if (!GetPropNeedWrite(prop, propType, value))
                {
                    continue;
                }

                string propName = prop.Name;
                Type underlyingType;
                if (IsSimpleType(propType, out underlyingType))
                {
                    // 简单类型属性将其写为属性
                    bool writeAttr = true;
                    // A value equal to its default is omitted; reading it back leaves the
                    // constructed value or applies DefaultValueAttribute.
                    object defVal = GetDefaultValue(prop, propType, underlyingType);
                    if (defVal != null)
                    {
                        // Converting the default to the property's type lets the boxed values
                        // compare equal. Example: a double holding 0.0 gets default int 0,
                        // converted to 0.0, so Equals is true and no attribute is written; boxed 0
                        // and 0.0 would not compare equal.
                        defVal = Convert.ChangeType(defVal, underlyingType, null);
                        if (defVal.Equals(value))
                        {
                            writeAttr = false;
                        }
                    }

                    if (writeAttr)
                    {
                        string content = GetPropStr(value, underlyingType);
                        writer.WriteAttributeString(propName, content);
                    }
                }
            }

            // 获取ContentPropertyAttribute属性值
            IList contentList;
            // The content list, if any, is written as bare child elements without a wrapper,
            // matching the content-list branch of TryCreateNewObject.
            TryGetContentList(obj, out contentList);

            // 再写复杂类型属性
            foreach (PropertyInfo prop in props)
            {
                Type propType = prop.PropertyType;
                object value = prop.GetValue(obj, null);

                // Read-only list properties pass this check, because Deserialize fills the class's
                // own instance in place.
                if (!GetPropNeedWrite(prop, propType, value))
                {
                    continue;
                }

                string propName = prop.Name;
                Type underlyingType;
                // Non-list complex values become an element named after the property and are
                // reflected with the declared property type, which is also the type
                // TryCreateNewObject instantiates on read.
                if (!IsSimpleType(propType, out underlyingType))
                {
                    // A value that is enumerable but not an IList is refused with
                    // InvalidOperationException.
                    IList list = value as IList;

                    // 可能是List/Array
                    if (list != null)
                    {
                        // Compared by reference, so only the exact instance named by
                        // ContentPropertyAttribute is unwrapped.
                        bool isContentList = list == contentList;

                        // 如果list是contentList则不创建元素
                        if (!isContentList)
                        {
                            // 写元素开始标签
                            writer.WriteStartElement(propName);
                        }

                        // 写数组/链表中每一项
                        foreach (object item in list)
                        {
                            // Null items are skipped, so a list read back has no null entries.
                            if (item != null)
                            {
                                // Each item is tagged by its own runtime type, so mixed item types
                                // round-trip as long as each type is registered.
                                SerializeObject(item, writer);
                            }
                        }

                        // 写元素结束标签
                        if (!isContentList)
                        {
                            writer.WriteEndElement();
                        }
                    }
                    else if ((value is IDictionary) || (value is IEnumerable))
                    {
                        // 字典类型 暂不支持
                        NotSupportedType(propType);
                    }
                    else
                    {
                        // 写属性对应的标签
                        SerializeObject(propName, propType, value, writer);
                    }
                }
            }
        }

        /// <summary>
        /// 判断类型是否为简单类型
        /// 简单类型指可以将一组值直接映射过去
        /// </summary>
        /// <param name="propType">类型</param>
        /// <param name="underlyingType">如果propType为Nullable泛型 则underlyingType为去掉Nullable的类型 否则underlyingType为propType</param>
        /// <returns>简单类型返回true 否则返回false</returns>
        static bool IsSimpleType(Type propType, out Type underlyingType)
        {
            // Enums count as simple, checked on the unwrapped type that IsPrimitiveType reports.
            return Galbenia.Common.ReflectionUtils.IsPrimitiveType(propType, out underlyingType) || underlyingType.IsEnum;
        }

        /// <summary>
        /// 检查某个类型的对象是否需要被写入XML
        /// </summary>
        /// <param name="prop"></param>
        /// <param name="propType"></param>
        /// <param name="value"></param>
        /// <returns>值不为null、属性可写或值为IList、且未标记XmlIgnoreAttribute时返回true</returns>
        static bool GetPropNeedWrite(PropertyInfo prop, Type propType, object value)
        {
            // Null values are never written, so on read the property keeps its constructed value.
            if (value == null)
            {
                return false;
            }
            IList list = value as IList;
            // A read-only property is written only when it holds a list, because Deserialize
            // cannot set it but can fill the existing list.
            if (!prop.CanWrite && list == null)
            {
                return false;
            }


            return !prop.IsDefined(typeof(XmlIgnoreAttribute), false);
        }

        /// <summary>
        /// 转换任何简单类型值为字符串
        /// </summary>
        /// <param name="value">要转换的值</param>
        /// <param name="type"> </param>
        /// <returns>字符串结果</returns>
        string GetPropStr(object value, Type type)
        {
            if (type == typeof(byte[]) || type == typeof(char[]))
            {
                NotSupportedType(type);
            }

            if (type == typeof(DateTime))
            {
                return Galbenia.Common.DateUtils.DateTimeToStr(value);
            }

            // The invariant culture writes 1.5 as "1.5" in any locale, and GetXmlAttrValue reads
            // it back with the same culture.
            string strVal = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            if (value is bool)
            {
                // Convert.ToString gives "True" or "False", so the text is lowered to "true" or
                // "false"; Convert.ChangeType accepts either case when reading.
                strVal = strVal.ToLower();
            }

            return strVal;
        }

        /// <summary>
        /// 抛出类型不支持的异常
        /// </summary>
        /// <param name="type">类型</param>
        static void NotSupportedType(Type type)
        {
            // This passes unwrapped out of Serialize, but Deserialize's general catch wraps it in
            // XmlSerializerException.
            throw new InvalidOperationException("不支持类型 " + type.FullName);
        }

        /// <summary>
        /// 取类型的默认值
        /// </summary>
        /// <param name="member">类型定义的元素 DefaultValueAttribute将被检索</param>
        /// <param name="type">属性值类型</param>
        /// <param name="underlyingType">如果是Nullable类型则underlyingType为T 否则为type</param>
        /// <returns>有DefaultValueAttribute返回定义的值 否则如果type是数值类型则返回0 如果type是布尔型返回false</returns>
        static object GetDefaultValue(MemberInfo member, Type type, Type underlyingType)
        {
            Object ret;
            // An explicit DefaultValueAttribute wins even when its value is null, and then no
            // value is treated as the default.
            if (GetDefaultValueFromAttribute(member, out ret))
            {
                return ret;
            }

            // always NULL
            if (type.IsGenericType)
            {
                // Generic types such as Nullable<int> have no implied default, so any non-null
                // value, 0 included, is written.
                return null;
            }

            // 值类型取默认值 对于非值类型返回null 
            if (underlyingType == typeof(Int32) ||
                underlyingType == typeof(Decimal) ||
                underlyingType == typeof(Int64) ||
                underlyingType == typeof(UInt64) ||
                underlyingType == typeof(Byte) ||
                underlyingType == typeof(UInt32) ||
                underlyingType == typeof(Double) ||
                underlyingType == typeof(float) ||
                underlyingType == typeof(SByte) ||
                underlyingType == typeof(Int16) ||
                underlyingType == typeof(UInt16)
                )
            {
                // Returned as a boxed int; WriteProperties converts it to the property's numeric
                // type before comparing.
                return 0;
            }
            else if (underlyingType == typeof(Boolean))
            {
                return false;
            }

            // Any other type, such as string, an enum or DateTime, has no implied default and is
            // always written when non-null.
            return null;
        }

        /// <summary>
        /// 根据DefaultValueAttribute取默认值
        /// </summary>
        /// <param name="member">要获取的类型定义的元素 DefaultValueAttribute将被检索</param>
        /// <param name="answer">如果有则返回DefaultValueAttribute的Value值 而且默认值可能为null </param>
        /// <returns>指定了DefaultValueAttribute时返回true 否则返回false</returns>
        static bool GetDefaultValueFromAttribute(MemberInfo member, out object answer)
        {
            // Looked up without inheritance, and only the first DefaultValueAttribute counts.
            object[] attrs = member.GetCustomAttributes(typeof(DefaultValueAttribute), false);
            if (attrs.Length > 0)
            {
                // skip other attributes
                answer = (attrs[0] as DefaultValueAttribute).Value;
                return true;
            }

            answer = null;
            return false;
        }
        #endregion

        /// <summary>
        /// Maps each attribute name of one element to its value; keys are the names as read,
        /// compared case-sensitively.
        /// </summary>
        class XmlAttributes : Dictionary<string, string>
        {
        }
    }
}
