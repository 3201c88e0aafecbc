/*
 * Parses one part of a SQL-like text, fed one character at a time through the Character setter.
 * Where parts yield a field name, a comparison or keyword, and an @-prefixed parameter index;
 * OrderBy parts yield a field name with an optional ASC or DESC. Setting Ready completes a part
 * and classifies it through DetermineType, and characters already read that belong to the
 * following part are kept in NextPartText. Select parts store no characters. For example, "Age>=@0
 * " gives field Age, comparison >=, index 0 and type GraterOrEqual.
 */
using System;
using System.Text;
using System.Globalization;

namespace Galbenia.Data.SqlStatementEvaluator
{
	internal class StringPart
	{
		#region Data

		bool _addedToCollection;
		/// <summary>
		/// Which piece of the part the next ordinary character goes to; it starts at the field
		/// name.
		/// </summary>
		CurrentPropertyEnum _currentProperty = CurrentPropertyEnum.FieldName;
		StringBuilder _fieldName = new StringBuilder();
		StringBuilder _nextPartText = new StringBuilder();
		StringBuilder _comparison = new StringBuilder();
		bool _ready = false;
		SqlStatementPartEnum _sqlStatementPart;

		StringPartType _type;
		object _parameter;
		StringBuilder _valueIndex = new StringBuilder();

		#endregion

		#region Constructors

		public StringPart(SqlStatementPartEnum sqlStatementPart)
		{
			_sqlStatementPart = sqlStatementPart;
		}

		#endregion

		#region Properties

		public bool AddedToCollection
		{
			get
			{
				return _addedToCollection;
			}
			set
			{
				_addedToCollection = value;
			}
		}

		public char Character
		{
			set
			{
				// Whitespace only advances the state once the current piece has text, so leading
				// and repeated spaces are skipped.
				if (Char.IsWhiteSpace(value))
				{
					switch (_sqlStatementPart)
					{
						case SqlStatementPartEnum.OrderBy:
							// A space after the field starts the optional direction, and a space
							// after a direction completes the part.
							switch (_currentProperty)
							{
								case CurrentPropertyEnum.FieldName:
									if (_fieldName.Length > 0)
									{
										SwitchToComparison();
									}
									break;
								case CurrentPropertyEnum.Comparison:
									if (_comparison.Length > 0)
									{
										Ready = true;
									}
									break;
							}
							break;
						case SqlStatementPartEnum.Select:
							break;
						case SqlStatementPartEnum.Where:
							// A space after the field moves on to the comparison, a space after
							// the comparison moves on to the parameter index, and a space after
							// the index digits completes the part.
							switch (_currentProperty)
							{
								case CurrentPropertyEnum.FieldName:
									if (_fieldName.Length > 0)
									{
										SwitchToComparison();
									}
									break;
								case CurrentPropertyEnum.Comparison:
									if (_comparison.Length > 0)
									{
										SwitchToParameterIndex();
									}
									break;
								case CurrentPropertyEnum.ParameterIndex:
									if (_valueIndex.Length > 0)
									{
										Ready = true;
									}
									break;
							}
							break;
					}
				}
				else
				{
					switch (value)
					{
						case '<':
							switch (_sqlStatementPart)
							{
								case SqlStatementPartEnum.OrderBy:
									break;
								case SqlStatementPartEnum.Select:
									break;
								case SqlStatementPartEnum.Where:
									// SwitchToComparison throws if no field name was read, so a
									// comparison cannot open a Where part; if that call completed
									// the part because the field text was a keyword, the character
									// belongs to the next part.
									SwitchToComparison();
									if (_ready)
									{
										_nextPartText.Append(value);
									}
									else
									{
										_comparison.Append(value);
									}
									break;
							}
							break;
						case '>':
							switch (_sqlStatementPart)
							{
								case SqlStatementPartEnum.OrderBy:
									break;
								case SqlStatementPartEnum.Select:
									break;
								case SqlStatementPartEnum.Where:
									SwitchToComparison();
									if (_ready)
									{
										_nextPartText.Append(value);
									}
									else
									{
										_comparison.Append(value);
									}
									break;
							}
							break;
						case '=':
							switch (_sqlStatementPart)
							{
								case SqlStatementPartEnum.OrderBy:
									break;
								case SqlStatementPartEnum.Select:
									break;
								case SqlStatementPartEnum.Where:
									// Called again when = follows < or >, so >= and <= build up in
									// the comparison.
									SwitchToComparison();
									if (_ready)
									{
										_nextPartText.Append(value);
									}
									else
									{
										_comparison.Append(value);
									}
									break;
							}
							break;
						case '(':
							switch (_sqlStatementPart)
							{
								case SqlStatementPartEnum.OrderBy:
									break;
								case SqlStatementPartEnum.Select:
									break;
								case SqlStatementPartEnum.Where:
									// A bracket with no field read so far is the part itself,
									// giving LeftBracket; after a field such as NOT it ends that
									// part and starts the next, e.g. "NOT(" gives a Not part with
									// NextPartText "(".
									if (_fieldName.Length == 0)
									{
										_comparison.Append(value);
									}
									else
									{
										_nextPartText.Append(value);
									}
									break;
							}
							// Ready is set for every statement part, so in OrderBy a bracket
							// completes the part, as ascending if no direction was read.
							Ready = true;
							break;
						case ')':
							switch (_sqlStatementPart)
							{
								case SqlStatementPartEnum.OrderBy:
									break;
								case SqlStatementPartEnum.Select:
									break;
								case SqlStatementPartEnum.Where:
									if (_fieldName.Length == 0)
									{
										_comparison.Append(value);
									}
									else
									{
										_nextPartText.Append(value);
									}
									break;
							}
							Ready = true;
							break;
						case '@':
							switch (_sqlStatementPart)
							{
								case SqlStatementPartEnum.OrderBy:
									break;
								case SqlStatementPartEnum.Select:
									break;
								case SqlStatementPartEnum.Where:
									// The digits after @ go to the parameter index; the @ itself
									// is not stored.
									SwitchToParameterIndex();
									break;
							}
							break;
						case ',':
							switch (_sqlStatementPart)
							{
								case SqlStatementPartEnum.OrderBy:
									// A comma ends an OrderBy part once a field was read, e.g.
									// "Name DESC," gives Desc and "Name," gives Asc.
									if (_fieldName.Length > 0)
									{
										Ready = true;
									}
									break;
								case SqlStatementPartEnum.Select:
									break;
								case SqlStatementPartEnum.Where:
									break;
							}
							break;
						default:
							switch (_sqlStatementPart)
							{
								case SqlStatementPartEnum.OrderBy:
									switch (_currentProperty)
									{
										case CurrentPropertyEnum.FieldName:
											_fieldName.Append(value);
											break;
										case CurrentPropertyEnum.Comparison:
											// A letter that cannot continue ASC or DESC ends the
											// part and starts the next field, together with any
											// letters taken as a direction so far. For example, in
											// "Name Age" the A is first kept, g then fails, and
											// NextPartText becomes "Ag" while this part is Name
											// ascending.
											if (ValidateSortCharacter(value))
											{
												_comparison.Append(value);
											}
											else
											{
												if (_comparison.Length > 0) // Cannot can treated as a sort string because we already have one more character
												{
													_nextPartText.Append(_comparison.ToString());
													_comparison = new StringBuilder();
												}
												_nextPartText.Append(value);
												Ready = true;
											}
											break;
									}
									break;
								case SqlStatementPartEnum.Select:
									break;
								case SqlStatementPartEnum.Where:
									switch (_currentProperty)
									{
										case CurrentPropertyEnum.FieldName:
											_fieldName.Append(value);
											break;
										case CurrentPropertyEnum.Comparison:
											// Only the letters of LIKE, in order, stay in the
											// comparison; any other letter ends the part and,
											// together with any partial letters, starts the next
											// part's text.
											if (ValidateComparisonCharacter(value))
											{
												_comparison.Append(value);
											}
											else
											{
												if (_comparison.Length > 0) // Cannot can treated as a comparison string because we already have one more character
												{
													_nextPartText.Append(_comparison.ToString());
													_comparison = new StringBuilder();
												}
												_nextPartText.Append(value);
												Ready = true;
											}
											break;
										case CurrentPropertyEnum.ParameterIndex:
											// A non-digit after @ throws, e.g. @a.
											if (!Char.IsDigit(value))
											{
												throw new InvalidOperationException("ParameterIndex contains non-digit character: " + value);
											}
											_valueIndex.Append(value);
											break;
									}
									break;
							}
							break;
					}
				}
			}
		}

		public string FieldName
		{
			get
			{
				return _fieldName.ToString();
			}
			set
			{
				// Appends to the field text rather than replacing it.
				_fieldName.Append(value);
			}
		}

		public string NextPartText
		{
			get
			{
				if (_nextPartText.Length == 0)
				{
					return null;
				}
				else
				{
					return _nextPartText.ToString();
				}
			}
		}

		public object Parameter
		{
			get
			{
				return _parameter;
			}
			set
			{
				_parameter = value;
			}
		}

		public int ParameterIndex
		{
			get
			{
				if (_valueIndex.Length == 0)
				{
					// Returns -1 when no digits were read; digits beyond the int range make Parse
					// throw OverflowException.
					return -1;
				}
				else
				{
					return Int32.Parse(_valueIndex.ToString(), CultureInfo.InvariantCulture);
				}
			}
		}

		public bool Ready
		{
			get
			{
				return _ready;
			}
			set
			{
				_ready = value;
				if (_ready)
				{
					switch (_sqlStatementPart)
					{
						case SqlStatementPartEnum.OrderBy:
							break;
						case SqlStatementPartEnum.Select:
							break;
						case SqlStatementPartEnum.Where:
							// A Where part that completes with only field text has that text taken
							// as its comparison, so a lone keyword such as NOT read before a
							// bracket is classified as Not.
							if (_fieldName.Length > 0 & _comparison.Length == 0)
							{
								_comparison.Append(_fieldName.ToString());
								_fieldName = new StringBuilder();
							}
							break;
					}
					DetermineType();
				}
			}
		}

		public StringPartType Type
		{
			get
			{
				return _type;
			}
		}

		#endregion

		#region Methods

		void DetermineType()
		{
			switch (_sqlStatementPart)
			{
				case SqlStatementPartEnum.OrderBy:
					// With no direction, an OrderBy part is ascending.
					if (_comparison.Length == 0)
					{
						_type = StringPartType.Asc;
					}
					else
					{
						switch (_comparison.ToString())
						{
							case "ASC":
								_type = StringPartType.Asc;
								break;
							case "DESC":
								_type = StringPartType.Desc;
								break;
							default:
								throw new InvalidOperationException("Unrecognized part type: " + _fieldName.ToString());
						}
					}
					break;
				case SqlStatementPartEnum.Select:
					break;
				case SqlStatementPartEnum.Where:
					// Keywords and operators are matched exactly, in upper case.
					switch (_comparison.ToString())
					{
						case "AND":
							_type = StringPartType.And;
							break;
						case "=":
							_type = StringPartType.Equal;
							break;
						case ">":
							_type = StringPartType.Grater;
							break;
						case ">=":
							_type = StringPartType.GraterOrEqual;
							break;
						case "(":
							_type = StringPartType.LeftBracket;
							break;
						case "<":
							_type = StringPartType.Less;
							break;
						case "<=":
							_type = StringPartType.LessOrEqual;
							break;
						case "LIKE":
							_type = StringPartType.Like;
							break;
						case "NOT":
							_type = StringPartType.Not;
							break;
						case "OR":
							_type = StringPartType.Or;
							break;
						case ")":
							_type = StringPartType.RightBracket;
							break;
						default:
							throw new InvalidOperationException("Unrecognized part type: " + _fieldName.ToString());
					}
					break;
			}
		}

		void SwitchToComparison()
		{
			if (_fieldName.Length == 0)
			{
				throw new InvalidOperationException("Field name cannot be empty");
			}
			// These keywords and brackets form a part by themselves: the text moves to the
			// comparison and the part completes at once.
			if (_fieldName.ToString() == "AND" || _fieldName.ToString() == "(" || _fieldName.ToString() == "NOT" || _fieldName.ToString() == "OR" || _fieldName.ToString() == ")")
			{
				_comparison.Append(_fieldName.ToString());
				_fieldName = new StringBuilder();
				Ready = true;
			}
			_currentProperty = CurrentPropertyEnum.Comparison;
		}

		void SwitchToParameterIndex()
		{
			_currentProperty = CurrentPropertyEnum.ParameterIndex;
		}

		bool ValidateComparisonCharacter(char value)
		{
			if (_comparison.Length == 0)
			{
				if (value == 'L')
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (_comparison.Length == 1)
			{
				if (value == 'I')
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (_comparison.Length == 2)
			{
				if (value == 'K')
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (_comparison.Length == 3)
			{
				if (value == 'E')
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		bool ValidateSortCharacter(char value)
		{
			// Each position is checked against ASC and DESC separately, so a mix such as AEC
			// passes here and DetermineType then throws on it.
			if (_comparison.Length == 0)
			{
				if (value == 'A' || value == 'D')
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (_comparison.Length == 1)
			{
				if (value == 'S' || value == 'E')
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (_comparison.Length == 2)
			{
				if (value == 'C' || value == 'S')
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (_comparison.Length == 3)
			{
				if (value == 'C')
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		#endregion
	}
}
