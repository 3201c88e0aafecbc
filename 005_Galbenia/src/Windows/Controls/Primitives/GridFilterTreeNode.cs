/*
 * One node of a filter condition tree that can be loaded from and saved to IHashObject
 * dictionaries and turned into a SQL condition string. A node is either a group, whose children
 * are joined by its CombinationType, or a leaf that compares FilterField with FilterText by
 * ConditionType. InitData and SaveData use the same STR_ keys, so saved data can be passed back to
 * the IHashObject constructor, and the IList constructor builds an And root over such saved
 * entries. ToCondition recurses down the tree and, as a side effect, records text fields used in
 * null checks on the node passed as filter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Collections;

using Galbenia.Collections;
using System.Windows.Controls;
using System.Windows;
using ArrayList = Galbenia.Collections.ArrayList;

namespace Galbenia.Windows.Controls.Primitives
{
    public class GridFilterTreeNode : TreeNode
    {
        /// <summary>
        /// These keys are shared by InitData and InitChildNodes for reading and by SaveData for
        /// writing, so changing one breaks the round trip for data already saved.
        /// </summary>
        private const string STR_IsRootNode = "IsRootNode";
        private const string STR_IsGroupNode = "IsGroupNode";
        private const string STR_ChildNodes = "ChildNodes";
        private const string STR_CombinationType = "CombinationType";
        private const string STR_ConditionType = "ConditionType";
        private const string STR_FilterText = "FilterText";
        private const string STR_IsNumberField = "IsNumberField";
        private const string STR_FieldName = "FieldName";
        private const string STR_FieldType = "FieldType";

        private bool isRootNode;
        private bool isGroupNode;
        private CombinationType combinationType;
        private ConditionType conditionType;
        private string filterField;
        private string filterText;
        private bool isNumberField;

        /// <summary>
        /// The dictionary given to the constructor; IsExistFieldName falls back to it, and to a
        /// fresh SaveData() only when it is null.
        /// </summary>
        private IHashObject nodeData;

        private FieldType fieldType;
        
        public GridFilterTreeNode() : this(( IHashObject )null)
        {
        }

        /// <summary>
        /// Any object that is not an IHashObject, including null, becomes null through the as cast
        /// and gets the same defaults as the parameterless constructor.
        /// </summary>
        public GridFilterTreeNode( object data ) : this( data as IHashObject )
        {
        }

        public GridFilterTreeNode( IHashObject data )
        {
            this.nodeData = data;
            InitData( data );
        }

        /// <summary>
        /// These lists are filled only by GetSimpleConditionString on the node passed as its filter
        /// argument; nothing here clears them, so names accumulate across ToCondition calls on the
        /// same filter node.
        /// </summary>
        private IList notNullFieldList = new ArrayList();
        private IList nullFieldList = new ArrayList();

        /// <summary>
        /// Builds an And root group over saved node entries; a null list returns early, leaving a
        /// node that is neither root nor group with every field at its type default.
        /// </summary>
        public GridFilterTreeNode( IList list )
        {
            if ( list == null )
                return;

            this.IsRootNode = true;
            this.IsGroupNode = true;
            this.CombinationType = CombinationType.And;

            // foreach casts every element to IHashObject, so an element of another type throws
            // InvalidCastException.
            foreach ( IHashObject hashObject in list )
            {
                GridFilterTreeNode childNode = new GridFilterTreeNode( hashObject );
                // The saved root flag is overridden, so only the node built here counts as the
                // root.
                childNode.IsRootNode = false;

                // Top-level groups with no children are dropped, while InitChildNodes keeps empty
                // groups at deeper levels.
                if ( childNode.IsGroupNode && childNode.ChildNodes.Count == 0 )
                    continue;

                this.ChildNodes.Add( childNode );
            }
        }

        private void InitData( IHashObject data )
        {
            // Null data only sets And and IsNull; IsExpanded, Data and the remaining fields are
            // left untouched.
            if ( data == null )
            {
                this.CombinationType = CombinationType.And;
                this.ConditionType = ConditionType.IsNull;
                return;
            }
            IsExpanded = true;
            this.IsRootNode = data.GetValue<bool>( STR_IsRootNode );
            this.IsGroupNode = data.GetValue<bool>( STR_IsGroupNode );

            this.CombinationType = data.GetValue<CombinationType>( STR_CombinationType );
            this.ConditionType = data.GetValue<ConditionType>( STR_ConditionType );
            this.FilterText = data.GetValue<string>( STR_FilterText );
            this.FilterField = data.GetValue<string>( STR_FieldName );
            this.IsNumberField = data.GetValue<bool>( STR_IsNumberField );

            this.FieldType = data.GetValue<FieldType>( STR_FieldType );

            this.ChildNodes.Clear();
            InitChildNodes( data );

            // Data receives a snapshot of this node's own settings with no ChildNodes entry; the
            // full subtree is only available through SaveData().
            this.Data = SaveData( false );
        }

        private void InitChildNodes( IHashObject data )
        {
            IList list = data.GetValue<IList>( STR_ChildNodes );

            if ( list == null )
                return;

            foreach ( IHashObject hashObject in list )
            {
                GridFilterTreeNode childNode = new GridFilterTreeNode( hashObject );
                // Nested nodes are never roots, whatever their saved flag says, so the empty-root
                // check in ToCondition only applies at the top.
                childNode.IsRootNode = false;

                this.ChildNodes.Add( childNode );
            }
        }

        public bool IsRootNode
        {
            get { return this.isRootNode; }
            set { this.isRootNode = value; }
        }

        public bool IsGroupNode
        {
            get { return this.isGroupNode; }
            set { this.isGroupNode = value; }
        }

        public CombinationType CombinationType
        {
            get { return this.combinationType; }
            set { this.combinationType = value; }
        }

        public ConditionType ConditionType
        {
            get { return this.conditionType; }
            set { this.conditionType = value; }
        }

        public string FilterField
        {
            get { return this.filterField; }
            set { this.filterField = value; }
        }

        public string FilterText
        {
            get 
            {
                // A null text is reported as empty, so SaveData stores an empty string and
                // ValidSQLFilterText never calls Replace on null.
                if ( string.IsNullOrEmpty( this.filterText ) )
                    return string.Empty;
                
                return this.filterText; 
            }
            set { this.filterText = value; }
        }

        public bool IsNumberField
        {
            get { return this.isNumberField; }
            set { this.isNumberField = value; }
        }

        public FieldType FieldType
        {
            get { return this.fieldType; }
            set { this.fieldType = value; }
        }

        public IList NotNullFieldList
        {
            get { return notNullFieldList; }
        }

        public IList NullFieldList
        {
            get { return nullFieldList; }
        }

        /// <summary>
        /// Returns a new node on each access, so callers never share one default root; because it
        /// comes from InitData(null), its ConditionType is IsNull.
        /// </summary>
        public static GridFilterTreeNode DefaultRootInstance
        {
            get
            {
                return new GridFilterTreeNode( (IHashObject)null )
                {
                    IsRootNode = true,
                    IsGroupNode = true,
                };
            }
        }


        /// <summary>
        /// 保存当前节点数据
        /// </summary>
        /// <returns>返回保存的节点数据，并且包括子节点</returns>
        public IHashObject SaveData()
        {
            // Recurses through GetChildNodesObject, so the result holds the whole subtree.
            return SaveData( true );
        }

        /// <summary>
        /// 保存当前节点数据
        /// </summary>
        /// <param name="containChildNodes">指定是否保存子节点</param>
        /// <returns>返回指定是否包含子节点的保存的节点数据</returns>
        public IHashObject SaveData( bool containChildNodes )
        {
            IHashObject hashObject = new HashObject();
            hashObject[ STR_IsRootNode ] = this.isRootNode;
            hashObject[ STR_IsGroupNode ] = this.IsGroupNode;

            hashObject[ STR_CombinationType ] = this.CombinationType;
            hashObject[ STR_ConditionType ] = this.ConditionType;
            hashObject[ STR_FilterText ] = this.FilterText;
            hashObject[ STR_FieldName ] = this.FilterField;
            hashObject[ STR_IsNumberField ] = this.IsNumberField;

            hashObject[ STR_FieldType ] = this.FieldType;

            // Without children the ChildNodes key is absent, which is the form InitData stores in
            // Data.
            if ( containChildNodes )
            {
                hashObject[ STR_ChildNodes ] = GetChildNodesObject();
            }


            return hashObject;
        }

        /// <summary>
        /// 解析过滤条件对象，转换为SQL的条件表达式
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string ToCondition( GridFilterTreeNode filter )
        {
            // filter receives the NullFieldList and NotNullFieldList side effects, so it is
            // required even for trees without null checks.
            if ( filter == null )
                throw new NullReferenceException();

            // Only a root with no children stops here; an empty non-root group goes on to
            // GetConditionString, which also returns an empty string.
            if ( this.IsRootNode && this.ChildNodes.Count == 0 )
            {
                return string.Empty;
            }

            return GetConditionString(filter);
        }

        /// <summary>
        /// An empty result means the node contributes no condition, and a parent group skips it.
        /// </summary>
        public string GetConditionString( GridFilterTreeNode filter )
        {
            if ( this.isGroupNode == false )
            {
                return GetSimpleConditionString( filter );
            }

            if ( this.ChildNodes.Count == 0 )    //说明是空组
            {
                return string.Empty;
            }

            // A single child is returned without parentheses, and this group's CombinationType is
            // not used at all.
            if ( this.ChildNodes.Count == 1 )
            {
                return ( this.ChildNodes[ 0 ] as GridFilterTreeNode ).ToCondition( filter );
            }

            string combine = GetCombinationString( this.CombinationType );
            StringBuilder builder = new StringBuilder();
            builder.Append( '(' );

            // The first child's condition is appended as it is; if it is empty, hasCondition stays
            // false, so the next non-empty condition gets no connector before it.
            string firstCondition = ( this.ChildNodes[ 0 ] as GridFilterTreeNode ).ToCondition( filter );
            builder.Append( firstCondition );
            bool hasCondition = !string.IsNullOrEmpty( firstCondition );

            // Example with And over children giving A=1, an empty string and B='x': the empty one
            // is skipped, giving (A=1 And B='x'). With AndNot the connector sits between
            // conditions, giving (A=1 And Not B='x'), so the first child is never negated.
            for ( int i = 1; i < this.ChildNodes.Count; i++ )
            {

                GridFilterTreeNode node = this.ChildNodes[ i ] as GridFilterTreeNode;

                if ( node == null )
                    continue;

                string condition = node.ToCondition( filter );
                if ( string.IsNullOrEmpty( condition ) )
                    continue;

                if ( hasCondition )
                    builder.Append( string.Format( " {0} ", combine ) );

                builder.Append( condition );
                hasCondition = true;
            }

            // If every child was empty, the opening parenthesis already in the builder is
            // discarded with it.
            if ( !hasCondition )
                return string.Empty;

            builder.Append( ')' );

            return builder.ToString();
        }

        /// <summary>
        /// FilterField is inserted unquoted and unescaped; only the value side goes through
        /// ValidFilterText or ValidSQLFilterText.
        /// </summary>
        private string GetSimpleConditionString( GridFilterTreeNode filter )
        {
            switch ( this.conditionType )
            {
                case ConditionType.Equal:
                    return string.Format( "{0}={1}", this.FilterField, ValidFilterText );
                case ConditionType.NotEqual:
                    return string.Format( "{0}<>{1}", this.FilterField, ValidFilterText );
                case ConditionType.Less:
                    return string.Format( "{0}<{1}", this.FilterField, ValidFilterText );
                case ConditionType.LessEqual:
                    return string.Format( "{0}<={1}", this.FilterField, ValidFilterText );
                case ConditionType.Greater:
                    return string.Format( "{0}>{1}", this.FilterField, ValidFilterText );
                case ConditionType.GreaterEqual:
                    return string.Format( "{0}>={1}", this.FilterField, ValidFilterText );
                case ConditionType.Like:
                    // Example: FilterField Name with FilterText O'Neil gives Name Like
                    // '%O''Neil%'; the value is quoted here even for number fields.
                    return string.Format( "{0} Like '%{1}%'", this.FilterField, ValidSQLFilterText );
                case ConditionType.NotLike:
                    return string.Format( "{0} Not Like '%{1}%'", this.FilterField, ValidSQLFilterText );
                case ConditionType.IsNull:
                    // A text field is recorded once on the filter node, and its condition also
                    // matches empty strings, so Name gives ( Name Is Null Or Name = '').
                    if ( this.FieldType == FieldType.TextField && !filter.NullFieldList.Contains( FilterField ) )
                        filter.NullFieldList.Add( FilterField );

                    string strIsNull = string.Format( "{0} Is Null", this.FilterField );

                    return FieldType == FieldType.TextField ? string.Format( "( {0} Or {1} = '')", strIsNull, this.FilterField ) : strIsNull;

                case ConditionType.IsNotNull:
                    // This mirrors IsNull: a text field is recorded in filter.NotNullFieldList and
                    // must be both non-null and non-empty, as in ( Name Is Not Null And Name <>
                    // '').
                    if ( this.FieldType == FieldType.TextField && !filter.NotNullFieldList.Contains( FilterField ) )
                        filter.NotNullFieldList.Add( FilterField );

                    string strIsNotNull = string.Format( "{0} Is Not Null", this.FilterField );

                    return FieldType == FieldType.TextField ? string.Format( "( {0} And {1} <> '')", strIsNotNull, this.FilterField ) : strIsNotNull;
                default:
                    throw new Exception("表达式错误");
            }
        }

        /// <summary>
        /// Doubles single quotes so the text stays inside a SQL string literal: it's becomes it''s.
        /// </summary>
        private string ValidSQLFilterText
        {
            get
            {
                return FilterText.Replace( "'", "''" );
            }
        }

        /// <summary>
        /// Chooses the literal for the comparison operators. Text fields are always quoted. A
        /// number field emits FilterText unchanged when it parses as a double in the invariant
        /// culture, so 3.5 gives Price=3.5, while 3,5 or abc fall back to a quoted string. An empty
        /// number field gives NULL, as in Price=NULL.
        /// </summary>
        private string ValidFilterText
        {
            get
            {
                if ( isNumberField == false )
                {
                    return string.Format( "'{0}'", ValidSQLFilterText ); 
                }
                else if ( string.IsNullOrEmpty( FilterText ) == false)
                {
                    double number;
                    if ( double.TryParse( FilterText, NumberStyles.Float, CultureInfo.InvariantCulture, out number ) )
                        return FilterText;

                    return string.Format( "'{0}'", ValidSQLFilterText );
                }

                return "NULL";
            }
        }

        /// <summary>
        /// Maps CombinationType to the SQL connector; any other value throws.
        /// </summary>
        private static string GetCombinationString( CombinationType combinationType )
        {
            switch ( combinationType )
            {
                case CombinationType.And:
                    return "And";
                case CombinationType.Or:
                    return "Or";
                case CombinationType.AndNot:
                    return "And Not";
                case CombinationType.OrNot:
                    return "Or Not";
                default:
                    throw new Exception("获取连接条件内容时失败。");
            }
        }

        /// <summary>
        /// Each child's full SaveData() result is stored, so nesting is kept to every depth.
        /// </summary>
        private IList GetChildNodesObject()
        {
            IList list = new HashObjectList();

            foreach ( GridFilterTreeNode node in this.ChildNodes )
            {
                list.Add( node.SaveData() );
            }

            return list;
        }

        /// <summary>
        /// Searches only the ChildNodes entries of the given data, or of this node's own data when
        /// none is given, plus their descendants; the top-level FieldName is not checked, and
        /// string == compares ordinally and case-sensitively.
        /// </summary>
        public bool IsExistFieldName( string fieldName, IHashObject nodeData )
        {
            IList list = null;
            if ( nodeData == null )
                list = ( this.nodeData ?? SaveData() ).GetValue<IList>( STR_ChildNodes );
            else
                list = nodeData.GetValue<IList>( STR_ChildNodes );
            if ( list == null )
                return false;

            return IsExistFieldName( fieldName, list );
        }

        private bool IsExistFieldName( string fieldName, IList list )
        {
            bool r = false;
            foreach ( IHashObject ho in list )
            {
                string f = ho.GetValue<string>( STR_FieldName );
                if ( f == fieldName )
                    return true;

                // Descends into each entry through the public overload, which reads that entry's
                // ChildNodes; the first match ends the search.
                r = IsExistFieldName( fieldName, ho );
                if ( r )
                    return true;
            }

            return r;
        }
    }
}
