/*
 * Evaluates text formulas to a double by recursive descent, one method per precedence level:
 * EvalBoolExpr handles comparisons, & and |; EvalRealExpr handles + and -; EvalSubTerm handles *
 * and /; EvalTerm handles ^; EvalFactor handles signs, numbers, brackets and names. Names resolve
 * first to user variables added with AddUserVar, then to objects registered with AddObject, whose
 * m-prefixed methods or fields are reached by reflection. All levels share one read position, kept
 * in the top FormulaParserState of a stack, so a string variable's text can be parsed as a nested
 * formula and then popped. Parse errors are recorded as codes: SetErrNo keeps only the first,
 * every level keeps checking errNo, and a failed evaluation yields 0 with the code left in ErrNo.
 * Set Expression before adding user variables, because setting it clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Reflection;

namespace Galbenia.Windows.Common
{
	/// <summary>
	/// Holds one expression together with its user variables and registered objects; each read of
	/// RealResult or BoolResult parses and evaluates the expression text again from the start.
	/// </summary>
	public class FormulaParser
	{
		/// <summary>
		/// Reset to 0 by Evaluate and Clear; SetErrNo writes it only while it still equals FP_OK,
		/// so it keeps the earliest failure of a run.
		/// </summary>
		int errNo;
		ErrorMessage errMsgs;
		/// <summary>
		/// Starts as "0", so reading a result before Expression is set evaluates to zero.
		/// </summary>
		string expression;


		/// <summary>
		/// Keys are upper-cased names; each value pairs a FormulaParserType code with the object
		/// whose m-prefixed member gets called.
		/// </summary>
		Dictionary<string, FormulaParserObj> formulaObjsDict;

		/// <summary>
		/// One instance is shared by every built-in registration; which of its members runs is
		/// chosen from the name at call time.
		/// </summary>
		object buildInFuncs;
		/// <summary>
		/// Stack of read positions; only the top entry is read and advanced, and Evaluate clears it
		/// so entries left from an earlier run cannot affect the next.
		/// </summary>
		List<FormulaParserState> formulaStates = new List<FormulaParserState>();
		/// <summary>
		/// User variables are kept in insertion order and searched linearly; names are stored
		/// upper-cased.
		/// </summary>
		List<FormulaParserUserReal> userReals;
		List<FormulaParserUserBool> userBools;


		public FormulaParser()
		{
			errNo = 0;
			expression = "0";
			
			userReals = new List<FormulaParserUserReal>();
			userBools = new List<FormulaParserUserBool>();
			formulaObjsDict = new Dictionary<string, FormulaParserObj>();
			errMsgs = new ErrorMessage();

			// Created through Activator, which needs BuildInFuncs to have a public parameterless
			// constructor.
			buildInFuncs = Activator.CreateInstance(typeof(BuildInFuncs));

			AddBuildInFuncs();
		}

		void AddBuildInFuncs()
		{
			// Maps each error code that SetErrNo may receive to its text; GetError reads this
			// table by errNo.
			AddErrMsg(0, FormulaParserErrorMsg.ResultOk);
			AddErrMsg(1, FormulaParserErrorMsg.InvalidFormatOfANumber);
			AddErrMsg(2, FormulaParserErrorMsg.UnkownFunction);
			AddErrMsg(3, FormulaParserErrorMsg.Mismatch);
			AddErrMsg(4, FormulaParserErrorMsg.RealExponentComplexNumber);
			AddErrMsg(6, FormulaParserErrorMsg.EmptyString);
			AddErrMsg(7, FormulaParserErrorMsg.LNXOrLOGXForX0ComplexNumber);
			AddErrMsg(8, FormulaParserErrorMsg.SQRTXForX0ComplexNumber);
			AddErrMsg(9, FormulaParserErrorMsg.DivideByZero);
			AddErrMsg(10, FormulaParserErrorMsg.ToManyFunctionOrConstants);
			AddErrMsg(11, FormulaParserErrorMsg.IntermediateResultOutOfRange);
			AddErrMsg(12, FormulaParserErrorMsg.IllegalCharactersInFunctionname);
			AddErrMsg(13, FormulaParserErrorMsg.NotABooleanExpression);
			AddErrMsg(14, FormulaParserErrorMsg.WrongNumberOfParameters);
			AddErrMsg(28, FormulaParserErrorMsg.AverageNotDefinedForZeroItems);
			AddErrMsg(29, FormulaParserErrorMsg.StandardDeviationNotDefinedForLe);
			AddErrMsg(30, FormulaParserErrorMsg.FunctionAlreadyAdded);
			AddErrMsg(32, FormulaParserErrorMsg.FunctionNotFullyImplementedYet);
			AddErrMsg(33, FormulaParserErrorMsg.MissingStringQuote);
			AddErrMsg(34, FormulaParserErrorMsg.MatchingEndStringQuoteNotFound);
			AddErrMsg(35, FormulaParserErrorMsg.IffNeedsExact3Parameters);
			AddErrMsg(36, FormulaParserErrorMsg.IffConditionsNeedsToBeBoolean);
			AddErrMsg(37, FormulaParserErrorMsg.RNDRangeToLarge);
			AddErrMsg(38, FormulaParserErrorMsg.FunctionNotFound);
			AddErrMsg(39, FormulaParserErrorMsg.ObjectNotFound);
			AddErrMsg(40, FormulaParserErrorMsg.WrongTypeOfParameters);
			AddErrMsg(41, FormulaParserErrorMsg.RoundToNeedSecondParamToBeInt);


			// The FormulaParserType fixes how arguments are parsed: NoParamFun takes none,
			// OneRealFun one, TwoRealFun two, NRealFun a comma list of at least two, OneStrFun and
			// TwoStrFun one or two quoted strings.
			AddObject(buildInFuncs, "NOT", FormulaParserType.OneRealFun);
			AddObject(buildInFuncs, "AND", FormulaParserType.NRealFun);
			AddObject(buildInFuncs, "TRUE", FormulaParserType.NoParamFun);
			AddObject(buildInFuncs, "FALSE", FormulaParserType.NoParamFun);
			AddObject(buildInFuncs, "OR", FormulaParserType.NRealFun);
			AddObject(buildInFuncs, "XOR", FormulaParserType.TwoRealFun);

			AddObject(buildInFuncs, "NOT", FormulaParserType.OneRealFun);

			AddObject(buildInFuncs, "PI", FormulaParserType.NoParamFun);
			AddObject(buildInFuncs, "EXP", FormulaParserType.OneRealFun);
			AddObject(buildInFuncs, "E", FormulaParserType.NoParamFun);
			AddObject(buildInFuncs, "LN", FormulaParserType.OneRealFun);
			AddObject(buildInFuncs, "LOG", FormulaParserType.OneRealFun);
			AddObject(buildInFuncs, "SQR", FormulaParserType.OneRealFun);
			AddObject(buildInFuncs, "SQRT", FormulaParserType.OneRealFun);
			AddObject(buildInFuncs, "ABS", FormulaParserType.OneRealFun);
			AddObject(buildInFuncs, "FRAC", FormulaParserType.OneRealFun);
			AddObject(buildInFuncs, "INT", FormulaParserType.OneRealFun);
			AddObject(buildInFuncs, "MAX", FormulaParserType.NRealFun);
			AddObject(buildInFuncs, "MIN", FormulaParserType.NRealFun);
			AddObject(buildInFuncs, "ROUND", FormulaParserType.OneRealFun);
			AddObject(buildInFuncs, "ROUNDTO", FormulaParserType.TwoRealFun);
			AddObject(buildInFuncs, "SGN", FormulaParserType.OneRealFun);

			AddObject(buildInFuncs, "AVG", FormulaParserType.NRealFun);
			AddObject(buildInFuncs, "STD", FormulaParserType.NRealFun);
			AddObject(buildInFuncs, "SUM", FormulaParserType.NRealFun);

			AddObject(buildInFuncs, "RAND", FormulaParserType.NoParamFun);
			AddObject(buildInFuncs, "RND", FormulaParserType.OneRealFun);

			AddObject(buildInFuncs, "LEN", FormulaParserType.OneStrFun);
			AddObject(buildInFuncs, "STRCOMP", FormulaParserType.TwoStrFun);

			AddObject(buildInFuncs, "IFF", FormulaParserType.NRealFun);

			AddObject(buildInFuncs, "YEAR", FormulaParserType.NoParamFun);
			AddObject(buildInFuncs, "MONTH", FormulaParserType.NoParamFun);
			AddObject(buildInFuncs, "DAY", FormulaParserType.NoParamFun);


			AddObject(buildInFuncs, "VAL", FormulaParserType.OneStrFun);


		}

		#region Eval

		/// <summary>
		/// Reads a signed factor, a number, a bracketed boolean expression or a name; any other
		/// leading character sets error 2, and any error makes it return 0.
		/// </summary>
		double EvalFactor()
		{
			double factorValue = 0;
			StringBuilder factor = new StringBuilder();
			char nextChar = LastParserState.nextChar;
			// Signs use NewChar rather than Skip, so the factor must follow directly: "-2" works,
			// while "- 2" reaches the final branch with a space and sets error 2. A sign binds
			// tighter than ^, so "-2^2" is (-2)^2, about 4.
			if (nextChar.Equals('+'))
			{
				NewChar();
				factorValue = EvalFactor();
			}
			else if (nextChar.Equals('-'))
			{
				NewChar();
				factorValue = -EvalFactor();
			}
			else if (char.IsNumber(nextChar) || nextChar.Equals('.'))
				factorValue = EvalNumber();
			else if (nextChar.Equals('('))
			{
				// The bracket restarts at the top precedence level, so "(1+2)*3" gives 9.
				Skip();
				factorValue = EvalBoolExpr();
				// Check already balanced brackets over the whole text; this catches content that
				// stops before its own ')'.
				if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(')'))
					SetErrNo(3);
				Skip();
			}
			else if (char.IsUpper(nextChar)
			         || Convert.ToInt32(nextChar) > Convert.ToInt32(Convert.ToChar(128)))
			{
				factor.Append(LastParserState.nextChar);
				Skip();
				Regex wordReg = new Regex(@"^[\u4e00-\u9fa5_A-Z0-9]$");
				while (wordReg.IsMatch(LastParserState.nextChar.ToString()))
				{
					factor.Append(LastParserState.nextChar);
					Skip();
				}
				string factorName = factor.ToString();
				// User variables are tried before registered objects, so a user variable named PI
				// hides the built-in PI.
				if (!EvalUserVar(ref factorName, out factorValue))
				{
					factorValue = EvalObjFunOrVar(ref factorName);
				}
			}
			else
				SetErrNo(2);
			if (errNo == FormulaParserConstData.FP_OK)
				return factorValue;
			return 0;
		}

		/// <summary>
		/// Parses the arguments after a registered name according to its FormulaParserType, then
		/// gets the value by reflection: functions call the public method m&lt;NAME&gt; with this
		/// parser first and the parsed arguments after it, variables read the public field
		/// m&lt;NAME&gt;. For example SQRT(9) invokes mSQRT(parser, 9.0) on the registered object.
		/// </summary>
		double EvalObjFunOrVar(ref string objName)
		{
			double value=0;
			FormulaParserObj outObj;
			// An unknown name sets error 38; outObj is used below only when no error has been set.
			if(!formulaObjsDict.TryGetValue(objName,out outObj))
				SetErrNo(38);
			if (errNo == FormulaParserConstData.FP_OK)
			{
				string objFunName = string.Format("m{0}",objName);
				int typ = outObj.ObjectType;
				Type t = outObj.ObjectValue.GetType();
				object obj = outObj.ObjectValue;

				if (obj == null)
					SetErrNo(39);

				// The space is just a placeholder until a quote is read; char 3 is the end marker
				// Check appends, so an unclosed string stops at the end of the text.
				char endstring = Convert.ToChar(32);
				char endOfLine = Convert.ToChar(3);

				double moneyValue1 = 0;
				double moneyValue2 = 0;
				List<double> moneyList = new List<double>();

				string stringValue1 = string.Empty;
				string stringValue2 = string.Empty;

				string stringValue3 = string.Empty;
				List<string> stringValueList = new List<string>();

				// First pass: consume the argument text and collect values; nothing is invoked
				// until all arguments have parsed without error.
				switch ((FormulaParserType)typ)
				{
					case FormulaParserType.NoParamFun:
						// The empty bracket pair is optional, so PI and PI() both parse; any text
						// inside it sets error 14.
						if (LastParserState.nextChar.Equals('('))
						{
							Skip();
							if (!LastParserState.nextChar.Equals(')'))
								SetErrNo(14);
							Skip();
						}
						break;
					// Each real argument is a full boolean expression, so ABS(1-3) passes -2 and
					// comparisons are allowed as arguments.
					case FormulaParserType.OneRealFun:
						if (LastParserState.nextChar.Equals('('))
						{
							Skip();
							moneyValue1 = EvalBoolExpr();
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(')'))
								SetErrNo(14);
							Skip();
						}
						else
							SetErrNo(14);
						break;
					case FormulaParserType.TwoRealFun:
						if (LastParserState.nextChar.Equals('('))
						{
							Skip();
							moneyValue1 = EvalBoolExpr();
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(','))
								SetErrNo(14);
							Skip();
							moneyValue2 = EvalBoolExpr();
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(')'))
								SetErrNo(14);
							Skip();
						}
						else
							SetErrNo(14);
						break;
					case FormulaParserType.NRealFun:
						if (LastParserState.nextChar.Equals('('))
						{
							Skip();
							moneyList.Add(EvalBoolExpr());
							// A single argument is rejected: MAX(3) sets error 14, while MAX(3,5)
							// collects 3 and 5 in order.
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(','))
								SetErrNo(14);
							else
							{
								while (errNo == FormulaParserConstData.FP_OK && LastParserState.nextChar.Equals(','))
								{
									Skip();
									moneyList.Add(EvalBoolExpr());
								}
							}
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(')'))
								SetErrNo(14);
							Skip();
						}
						else
							SetErrNo(14);
						break;
					case FormulaParserType.RealVar:
						// Variable kinds read the field m<NAME>; a field of another type leaves
						// the value at 0 without setting an error.
						FieldInfo fieldInfo = t.GetField(objFunName);
						if(fieldInfo ==null)
							SetErrNo(38);
						else if(fieldInfo.FieldType == typeof(double)){
							moneyValue1 = Convert.ToDouble(fieldInfo.GetValue(obj));
						}
						break;
					case FormulaParserType.IntVar:
						fieldInfo = t.GetField(objFunName);
						if(fieldInfo ==null)
							SetErrNo(38);
						else if(fieldInfo.FieldType == typeof(int)){
							moneyValue1 = 1d*Convert.ToInt32(fieldInfo.GetValue(obj));
						}
						break;
					case FormulaParserType.BoolVar:
						fieldInfo = t.GetField(objFunName);
						if(fieldInfo ==null)
							SetErrNo(38);
						else if(fieldInfo.FieldType == typeof(bool)){
							moneyValue1 = Convert.ToBoolean(fieldInfo.GetValue(obj))?FormulaParserConstData.FP_TRUE:FormulaParserConstData.FP_FALSE;
						}
						break;
					case FormulaParserType.StrVar:
						fieldInfo = t.GetField(objFunName);
						if(fieldInfo ==null)
							SetErrNo(38);
						else if(fieldInfo.FieldType == typeof(string)){
							string strValue = Convert.ToString(fieldInfo.GetValue(obj));
							// A string variable's text is itself a formula: a new state is pushed
							// so Check and EvalBoolExpr work on it without moving the outer read
							// position, which resumes after the pop.
							formulaStates.Add(new FormulaParserState
							                  {
							                  	lp = 0,
							                  	line = string.Empty,
							                  	nextChar = Convert.ToChar(32)
							                  });
							Check(strValue);
							moneyValue1 = EvalBoolExpr();
							formulaStates.RemoveAt(formulaStates.Count - 1);
						}
						break;
					case FormulaParserType.OneStrFun:
						if (LastParserState.nextChar.Equals('('))
						{
							Skip();
							// String arguments must open with ' or ", and the same character
							// closes them with no escape, so the text cannot contain its own
							// quote. Because NewChar upper-cases, LEN('abc') passes "ABC".
							if (!LastParserState.nextChar.Equals('\'') && !LastParserState.nextChar.Equals('"'))
								SetErrNo(33);
							else
							{
								endstring = LastParserState.nextChar;
								Skip();
							}
							if (errNo == FormulaParserConstData.FP_OK)
							{
								while (!LastParserState.nextChar.Equals(endstring) && !LastParserState.nextChar.Equals(endOfLine))
								{
									stringValue1 += LastParserState.nextChar;
									Skip();
								}
							}
							// Reaching the end marker instead of the closing quote sets error 34.
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(endstring))
								SetErrNo(34);
							else 
								Skip();

							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(')'))
								SetErrNo(14);
							Skip();
						}
						break;
					// Two quoted strings separated by a comma: STRCOMP('A','B') passes "A" and
					// "B".
					case FormulaParserType.TwoStrFun:
						if (LastParserState.nextChar.Equals('('))
						{
							Skip();
							if (!LastParserState.nextChar.Equals('\'') && !LastParserState.nextChar.Equals('"'))
								SetErrNo(33);
							else
							{
								endstring = LastParserState.nextChar;
								Skip();
							}
							if (errNo == FormulaParserConstData.FP_OK)
							{
								while (!LastParserState.nextChar.Equals(endstring) && !LastParserState.nextChar.Equals(endOfLine))
								{
									stringValue1 += LastParserState.nextChar;
									Skip();
								}
							}
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(endstring))
								SetErrNo(34);
							else 
								Skip();
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(','))
								SetErrNo(14);
							else 
								Skip();
							if (!LastParserState.nextChar.Equals('\'') && !LastParserState.nextChar.Equals('"'))
								SetErrNo(33);
							else
							{
								endstring = LastParserState.nextChar;
								Skip();
							}
							if (errNo == FormulaParserConstData.FP_OK)
							{
								while (!LastParserState.nextChar.Equals(endstring) && !LastParserState.nextChar.Equals(endOfLine))
								{
									stringValue2 += LastParserState.nextChar;
									Skip();
								}
							}
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(endstring))
								SetErrNo(34);
							else 
								Skip();
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(')'))
								SetErrNo(14);
							Skip();
						}
						else
							SetErrNo(14);
						break;
					// Same quoting rules as above, but at least two strings are required,
					// collected into stringValueList in order.
					case FormulaParserType.NStrFun:
						if (LastParserState.nextChar.Equals('('))
						{
							Skip();

							if (!LastParserState.nextChar.Equals('\'') && !LastParserState.nextChar.Equals('"'))
								SetErrNo(33);
							else
							{
								endstring = LastParserState.nextChar;
								Skip();
							}
							if (errNo == FormulaParserConstData.FP_OK)
							{
								stringValueList.Add(string.Empty);
								while (!LastParserState.nextChar.Equals(endstring) && !LastParserState.nextChar.Equals(endOfLine))
								{
									stringValueList[stringValueList.Count - 1] += LastParserState.nextChar;
									Skip();
								}
							}
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(endstring))
								SetErrNo(34);
							else 
								Skip();
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(','))
								SetErrNo(14);
							else
							{
								while (errNo == FormulaParserConstData.FP_OK && LastParserState.nextChar.Equals(','))
								{
									Skip();
									if (!LastParserState.nextChar.Equals('\'') && !LastParserState.nextChar.Equals('"'))
										SetErrNo(33);
									else
									{
										endstring = LastParserState.nextChar;
										Skip();
									}
									if (errNo == FormulaParserConstData.FP_OK)
									{
										stringValueList.Add(string.Empty);
										while (!LastParserState.nextChar.Equals(endstring) && !LastParserState.nextChar.Equals(endOfLine))
										{
											stringValueList[stringValueList.Count - 1] += LastParserState.nextChar;
											Skip();
										}
									}
									if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(endstring))
										SetErrNo(34);
									else 
										Skip();
								}

							}
							if (errNo == FormulaParserConstData.FP_OK && !LastParserState.nextChar.Equals(')'))
								SetErrNo(14);
							Skip();
						}
						else
							SetErrNo(14);
						break;
					default:
						break;
				}
				if (errNo == FormulaParserConstData.FP_OK)
				{
					switch ((FormulaParserType)typ)
					{
						case FormulaParserType.NoParamFun:
							MethodInfo methodInfo = t.GetMethod(objFunName);
							if(methodInfo ==null)
								SetErrNo(38);
							else
								value = Convert.ToDouble(methodInfo.Invoke(obj,new object[]{this}));
							break;
						case FormulaParserType.OneRealFun:
							methodInfo = t.GetMethod(objFunName);
							if(methodInfo ==null)
								SetErrNo(38);
							else
								value = Convert.ToDouble(methodInfo.Invoke(obj,new object[]{this, moneyValue1}));
							break;
						case FormulaParserType.TwoRealFun:
							methodInfo = t.GetMethod(objFunName);
							if(methodInfo ==null)
								SetErrNo(38);
							else
								value = Convert.ToDouble(methodInfo.Invoke(obj,new object[]{ this,moneyValue1, moneyValue2}));
							break;
						case FormulaParserType.NRealFun:
							methodInfo = t.GetMethod(objFunName);
							if(methodInfo ==null)
								SetErrNo(38);
							else
								value = Convert.ToDouble(methodInfo.Invoke(obj,new object[]{ this,moneyList}));
							break;
						case FormulaParserType.OneStrFun:
							methodInfo = t.GetMethod(objFunName);
							if(methodInfo ==null)
								SetErrNo(38);
							else
								value = Convert.ToDouble(methodInfo.Invoke(obj,new object[]{ this,stringValue1}));
							break;
						case FormulaParserType.TwoStrFun:
							methodInfo = t.GetMethod(objFunName);
							if(methodInfo ==null)
								SetErrNo(38);
							else
								value = Convert.ToDouble(methodInfo.Invoke(obj,new object[]{ this,stringValue1, stringValue2}));
							break;
						case FormulaParserType.NStrFun:
							methodInfo = t.GetMethod(objFunName);
							if(methodInfo ==null)
								SetErrNo(38);
							else
								value = Convert.ToDouble(methodInfo.Invoke(obj,new object[]{ this,stringValueList}));
							break;
						// Variable kinds already hold their value in moneyValue1.
						default:
							value = moneyValue1;
							break;
					}
				}
			}
			return value;
		}

		/// <summary>
		/// Tries real user variables, then boolean ones, mapping a boolean to FP_TRUE or FP_FALSE;
		/// returns false with 0 when neither list has the name.
		/// </summary>
		bool EvalUserVar(ref string factor, out double varValue)
		{
			double value;
			if (GetUserVar(factor, out value))
			{
				varValue = value;
				return true;
			}
			else
			{
				bool b;
				if (GetUserVar(factor, out b))
				{
					varValue = b?FormulaParserConstData.FP_TRUE:FormulaParserConstData.FP_FALSE;
					return true;
				}
				else
				{
					varValue = 0;
					return false;
				}
			}
		}

		/// <summary>
		/// Reads a numeric literal with NewChar, so a space ends it; the characters are collected
		/// and converted once at the end, e.g. "12.5E-3" is gathered whole before conversion.
		/// </summary>
		double EvalNumber()
		{
			// A leading '.' gets a zero in front, so ".5" is read as "0.5".
			string number = LastParserState.nextChar.Equals('.') ? string.Format("0{0}", LastParserState.nextChar) : LastParserState.nextChar.ToString();
			NewChar();
			if (number.Length == 1 && (number[0].Equals('+') || number[0].Equals('-')) && LastParserState.nextChar.Equals('.'))
				number += '0';
			Regex regNum = new Regex(@"^[0-9.E]$");
			while (regNum.IsMatch(LastParserState.nextChar.ToString()))
			{
				number += LastParserState.nextChar;
				if (LastParserState.nextChar.Equals('E'))
				{
					if (number[number.Length - 2].Equals('.'))
						number.Insert(number.Length - 1, "0");
					NewChar();
					// After 'E' one sign may follow; the loop then goes on with digits only.
					if (LastParserState.nextChar.Equals('+') || LastParserState.nextChar.Equals('-'))
					{
						number += LastParserState.nextChar;
						NewChar();
					}

				}
				else
					NewChar();
			}

			// Moves past spaces after the literal so the next operator is in nextChar.
			if (LastParserState.nextChar.Equals(Convert.ToChar(32)))
				Skip();
			// A trailing '.' without an exponent gets a zero, so "5." becomes "5.0".
			if (number[number.Length - 1].Equals('.') && number.IndexOf("E") < 0)
				number += '0';
			// Text the conversion rejects, such as "2E" with no exponent digits, sets error 1 and
			// yields 0.
			try
			{
				return Convert.ToDouble(number);
			}
			catch
			{
				SetErrNo(1);
				return 0;
			}
		}

		/// <summary>
		/// Applies ^ left to right, so "2^3^2" groups as (2^3)^2, about 64. The power is computed
		/// as Exp(exponent times Ln of the absolute base), letting the overflow test compare
		/// logarithms before Exp is called.
		/// </summary>
		double EvalTerm()
		{
			double term = EvalFactor();
			double factor = 0, tempFactor = 0, exponent = 0;
			while (errNo == FormulaParserConstData.FP_OK && LastParserState.nextChar.Equals('^'))
			{
				Skip();
				factor = EvalFactor();
				tempFactor = term;
				if (errNo == FormulaParserConstData.FP_OK)
				{
					// A zero base gives 0 directly because Ln(0) is undefined; this includes 0^0.
					if (tempFactor == 0)
						term = 0;
					else 
					{
						exponent = factor * Math.Log(Math.Abs(tempFactor));
						if (exponent <= Math.Log(FormulaParserConstData.FP_MAXFLOAT))
							term = Math.Exp(exponent);
						else 
							SetErrNo(11);
					}
				}
				// A negative base needs a whole exponent, else error 4; an odd rounded exponent
				// restores the sign, e.g. (-2)^3: Exp(3 times Ln 2) is about 8, negated to about
				// -8.
				if (errNo == FormulaParserConstData.FP_OK && tempFactor < 0)
				{
					if (!((int)factor == factor)) 
						SetErrNo(4);
					if (errNo == FormulaParserConstData.FP_OK && FpCalculateFun.FpRound(factor) % 2 != 0)
						term = -term;
				}
			}
			if (errNo == FormulaParserConstData.FP_OK)
				return term;
			return 0;
		}

		/// <summary>
		/// Applies * and / left to right; a zero operand gives 0 before any logarithm is taken, and
		/// a logarithm test against FP_MAXFLOAT sets error 11 instead of letting the result
		/// overflow.
		/// </summary>
		double EvalSubTerm()
		{
			double factor = 0;
			double subTerm = EvalTerm();
			while (errNo == FormulaParserConstData.FP_OK && (LastParserState.nextChar.Equals('*') || LastParserState.nextChar.Equals('/')))
			{
				if (LastParserState.nextChar.Equals('*'))
				{
					Skip();
					factor = EvalTerm();
					if (errNo != FormulaParserConstData.FP_OK || subTerm == 0 || factor == 0)
						subTerm = 0;
					else if (Math.Abs(Math.Log(Math.Abs(subTerm))) + Math.Log(Math.Abs(factor))  < Math.Log(FormulaParserConstData.FP_MAXFLOAT))
					{
						subTerm *= factor;
					}
					else
						SetErrNo(11);
				}
				else if (LastParserState.nextChar.Equals('/'))
				{
					Skip();
					factor = EvalTerm();
					if (errNo == FormulaParserConstData.FP_OK)
					{
						// Division by zero sets error 9; a zero dividend gives 0.
						if (factor != 0)
						{
							if (subTerm != 0)
							{
								if (Math.Abs(Math.Log(Math.Abs(subTerm))) - Math.Log(Math.Abs(factor))
								    < Math.Log(FormulaParserConstData.FP_MAXFLOAT))
									subTerm /= factor;
								else
									SetErrNo(11);
							}
							else
								subTerm = 0;
						}
						else
							SetErrNo(9);
					}
				}
			}
			if (errNo == FormulaParserConstData.FP_OK)
				return subTerm;
			return 0;
		}

		/// <summary>
		/// Applies + and - left to right; afterwards the end marker or one of ) &gt; &lt; = , &amp;
		/// | must follow, so trailing text such as "1 2" sets error 2.
		/// </summary>
		double EvalRealExpr()
		{
			double subTerm = 0, returnValue = 0, previousVal = 0;

			returnValue = EvalSubTerm();
			while (errNo == FormulaParserConstData.FP_OK && (LastParserState.nextChar.Equals('+') || LastParserState.nextChar.Equals('-')))
			{
				if (LastParserState.nextChar.Equals('+'))
				{
					Skip();
					subTerm = EvalSubTerm();
					if (errNo == FormulaParserConstData.FP_OK)
					{
						// Both operands are divided by 10 before the bound test so the test itself
						// cannot overflow.
						if (Math.Abs(returnValue / 10 + subTerm / 10) < FormulaParserConstData.FP_MAXFLOAT / 10)
						{
							returnValue += subTerm;
						}
						else
							SetErrNo(11);
					}

				}
				else if (LastParserState.nextChar.Equals('-'))
				{
					Skip();
					previousVal = returnValue;
					subTerm = EvalSubTerm();
					if (errNo == FormulaParserConstData.FP_OK)
					{
						if (Math.Abs(returnValue / 10 - subTerm / 10) < FormulaParserConstData.FP_MAXFLOAT / 10)
						{
							returnValue -= subTerm;
						}
						else
							SetErrNo(11);
						if (returnValue == FormulaParserConstData.FP_OK && (subTerm != previousVal))
							SetErrNo(11);
					}
				}
			}
			Regex realExprReg = new Regex(@"^[)><=,&|]$");
			if (!LastParserState.nextChar.Equals(Convert.ToChar(3)) && !realExprReg.IsMatch(LastParserState.nextChar.ToString()))
			{
				SetErrNo(2);
			}
			if (errNo == FormulaParserConstData.FP_OK)
				return returnValue;
			return 0;
		}

		/// <summary>
		/// Reads one real expression, optionally followed by a single comparison (&lt;, &lt;=,
		/// &lt;&gt;, &gt;, &gt;=, =) giving FP_TRUE or FP_FALSE, or by &amp; or |. A comparison
		/// ends the call after its right-hand real expression, while &amp; and | recurse, so chains
		/// of them group to the right and comparisons used with them are bracketed, as in
		/// "(1&lt;2)&amp;(3&lt;4)".
		/// </summary>
		double EvalBoolExpr()
		{
			double returnValue = 0, saveResult = 0;

			returnValue = EvalRealExpr();
			Regex boolKeyReg = new Regex(@"^[<>=&|]$");
			if (errNo == FormulaParserConstData.FP_OK && boolKeyReg.IsMatch(LastParserState.nextChar.ToString()))
			{
				switch (LastParserState.nextChar)
				{
					case '<':
						Skip();
						// '<' is checked for a following '>' or '=' before being taken as plain
						// less-than.
						if (LastParserState.nextChar.Equals('>'))
						{
							Skip();
							if (returnValue != EvalRealExpr())
								returnValue = FormulaParserConstData.FP_TRUE;
							else
								returnValue = FormulaParserConstData.FP_FALSE;
						}
						else if (LastParserState.nextChar.Equals('='))
						{
							Skip();
							if (returnValue <= EvalRealExpr())
								returnValue = FormulaParserConstData.FP_TRUE;
							else
								returnValue = FormulaParserConstData.FP_FALSE;
						}
						else
						{
							if (returnValue < EvalRealExpr()) returnValue = FormulaParserConstData.FP_TRUE;
							else
								returnValue = FormulaParserConstData.FP_FALSE;
						}
						break;
					case '>':
						Skip();
						if (LastParserState.nextChar.Equals('='))
						{
							Skip();
							if (returnValue >= EvalRealExpr())
								returnValue = FormulaParserConstData.FP_TRUE;
							else
								returnValue = FormulaParserConstData.FP_FALSE;
						}
						else
						{
							if (returnValue > EvalRealExpr())
								returnValue = FormulaParserConstData.FP_TRUE;
							else
								returnValue = FormulaParserConstData.FP_FALSE;
						}
						break;
					case '=':
						Skip();
						if (returnValue == EvalRealExpr())
							returnValue = FormulaParserConstData.FP_TRUE;
						else
							returnValue = FormulaParserConstData.FP_FALSE;
						break;
					case '&':
						Skip();
						saveResult = EvalBoolExpr();
						// Both sides must equal FP_TRUE or FP_FALSE exactly; any other value sets
						// error 13.
						if ((returnValue != FormulaParserConstData.FP_TRUE && returnValue != FormulaParserConstData.FP_FALSE) ||
								(saveResult != FormulaParserConstData.FP_TRUE && saveResult != FormulaParserConstData.FP_FALSE))
							SetErrNo(13);
						else if (saveResult == FormulaParserConstData.FP_TRUE && returnValue == FormulaParserConstData.FP_TRUE)
							returnValue = FormulaParserConstData.FP_TRUE;
						else
							returnValue = FormulaParserConstData.FP_FALSE;
						break;
					case '|':
						Skip();
						saveResult = EvalBoolExpr();
						if ((returnValue != FormulaParserConstData.FP_TRUE && returnValue != FormulaParserConstData.FP_FALSE) ||
								(saveResult != FormulaParserConstData.FP_TRUE && saveResult != FormulaParserConstData.FP_FALSE))
							SetErrNo(13);
						else if (saveResult == FormulaParserConstData.FP_TRUE || returnValue == FormulaParserConstData.FP_TRUE)
							returnValue = FormulaParserConstData.FP_TRUE;
						else
							returnValue = FormulaParserConstData.FP_FALSE;
						break;
				}
			}
			if (errNo == FormulaParserConstData.FP_OK)
				return returnValue;
			return 0;
		}

		/// <summary>
		/// Resets the error and the state stack, validates the text with Check, then parses it; any
		/// error makes the result 0, so a real zero and a failure differ only in ErrNo.
		/// </summary>
		double Evaluate(string expr)
		{
			double result = 0;
			errNo = 0;
			formulaStates.Clear();
			formulaStates.Add(new FormulaParserState
			                  {
			                  	lp = 0,
			                  	line = string.Empty,
			                  	nextChar = Convert.ToChar(32)
			                  });
			Check(expr);
			if (errNo == 0)
				result = EvalBoolExpr();
			if (errNo != FormulaParserConstData.FP_OK)
				return 0;
			return result;
		}

		/// <summary>
		/// The state being read: the base formula, or a string variable's text while it is pushed.
		/// </summary>
		FormulaParserState LastParserState
		{
			get
			{
				return formulaStates[formulaStates.Count - 1];
			}
		}

		#endregion

		#region TP

		/// <summary>
		/// Moves one character forward and stores it upper-cased in nextChar. The position never
		/// passes the last index, so once the end marker from Check is reached, every later call
		/// returns it again.
		/// </summary>
		void NewChar()
		{
			FormulaParserState lastFormulaParserState = formulaStates[formulaStates.Count - 1];
			if (lastFormulaParserState.lp < lastFormulaParserState.line.Length - 1)
				lastFormulaParserState.lp++;
			lastFormulaParserState.nextChar = char.ToUpper(lastFormulaParserState.line[lastFormulaParserState.lp]);
		}

		/// <summary>
		/// Like NewChar but keeps going past spaces; it stops at the end marker, which is not a
		/// space.
		/// </summary>
		void Skip()
		{
			FormulaParserState lastFormulaParserState = formulaStates[formulaStates.Count - 1];
			do
			{
				NewChar();
			} while (lastFormulaParserState.nextChar.Equals(Convert.ToChar(32)));
		}



		/// <summary>
		/// Verifies bracket balance, counting brackets inside quoted strings too, then appends char
		/// 3 as end marker and moves to the first non-space character.
		/// </summary>
		void Check(string expr)
		{
			int brackets = 0;
			FormulaParserState lastFormulaParserState = formulaStates[formulaStates.Count - 1];
			// Starting at -1 lets the first Skip land on index 0.
			lastFormulaParserState.lp = -1;
			foreach (char c in expr)
			{
				if (c.Equals('('))
					brackets++;
				else if (c.Equals(')'))
				{
					// A ')' with no open '(' before it, as in ")(", sets error 3 at once.
					if (brackets <= 0)
					{
						SetErrNo(3);
						return;
					}
					brackets--;
				}
			}
			if (brackets == 0)
			{
				lastFormulaParserState.line = expr + (char)3;
				Skip();
				// Landing on the end marker means the text was empty or only spaces, which sets
				// error 6.
				if (lastFormulaParserState.line[lastFormulaParserState.lp].Equals(Convert.ToChar(3)))
					SetErrNo(6);
			}
			else
				SetErrNo(3);
		}

		#endregion

		#region Prop

		/// <summary>
		/// Returns the message registered for the current code, or a fallback text carrying the
		/// code when that message is empty.
		/// </summary>
		string GetError()
		{
			return errMsgs[errNo].Equals(string.Empty) ? string.Format("未知错误，错误号:{0}", errNo) : errMsgs[errNo];
		}


		/// <summary>
		/// Every value other than FP_FALSE counts as true; a failed evaluation also returns a
		/// value, so ErrNo needs checking after the read.
		/// </summary>
		bool GetBoolResult()
		{
			return !(Evaluate(expression) == FormulaParserConstData.FP_FALSE);
		}

		/// <summary>
		/// Parses and evaluates the expression anew on each call.
		/// </summary>
		double GetRealResult()
		{
			return Evaluate(expression);
		}

		/// <summary>
		/// Clear runs first, so setting the expression drops all user variables and the error code.
		/// </summary>
		void SetExpression(string value)
		{
			Clear();
			expression = value;
		}

		/// <summary>
		/// Exact, case-sensitive match against the stored upper-case names; with duplicates the
		/// first entry added wins.
		/// </summary>
		bool GetUserVar(string name, out double varValue)
		{
			varValue = 0;
			if (userReals.Count <= 0)
				return false;
			foreach (FormulaParserUserReal userReal in userReals)
			{
				if (userReal.name.Equals(name))
				{
					varValue = userReal.value;
					return true;
				}
			}
			return false;
		}

		bool GetUserVar(string name, out bool varValue)
		{
			varValue = false;
			if (userBools.Count <= 0)
				return false;
			foreach (FormulaParserUserBool userBool in userBools)
			{
				if (userBool.name.Equals(name))
				{
					varValue = userBool.value;
					return true;
				}
			}
			return false;
		}

		#endregion

		#region ---

		/// <summary>
		/// Stores or replaces the message for one error code.
		/// </summary>
		public void AddErrMsg(int index, string msg)
		{
			errMsgs[index] = msg;
		}

		/// <summary>
		/// Registers under the upper-cased name. A name already present sets error 30 and is not
		/// added; a name failing the letter-first ASCII pattern sets error 12 but is still added.
		/// </summary>
		public void AddObject(object addObj, string name, FormulaParserType typ)
		{
			if (formulaObjsDict.ContainsKey(name.ToUpper()))
				SetErrNo(30);
			else
			{
				Regex regVarName = new Regex(@"^[a-zA-Z][a-zA-Z0-9_]*$");
				if (!regVarName.IsMatch(name))
					SetErrNo(12);
				formulaObjsDict.Add(name.ToUpper(),new FormulaParserObj((int)typ,addObj));
			}

		}

		/// <summary>
		/// Later calls are ignored until Evaluate or Clear resets errNo, so every parse level can
		/// call this freely and the code reported is the earliest failure.
		/// </summary>
		public void SetErrNo(int value)
		{
			if (errNo == FormulaParserConstData.FP_OK)
				errNo = value;
		}

		/// <summary>
		/// Registered objects stay; only the error code and the user variables are removed.
		/// </summary>
		public void Clear()
		{
			errNo = 0;

			userReals.Clear();
			userBools.Clear();
		}



		public bool AddUserVar(string name, double value)
		{
			if (name.Trim().Equals(string.Empty))
				return false;
			userReals.Add(new FormulaParserUserReal
			              {
			              	name = name.ToUpper(),
			              	value = value
			              });
			return true;
		}

		/// <summary>
		/// Boolean variables are searched only after real ones, so a real variable with the same
		/// name takes precedence.
		/// </summary>
		public bool AddUserVar(string name, bool value)
		{
			if (name.Trim().Equals(string.Empty))
				return false;
			userBools.Add(new FormulaParserUserBool
			              {
			              	name = name.ToUpper(),
			              	value = value
			              });
			return true;
		}

		#endregion

		#region 属性

		public int ErrNo
		{
			get { return errNo; }
		}

		public string Error
		{
			get { return GetError(); }
		}

		public bool BoolResult
		{
			get { return GetBoolResult(); }
		}

		public double RealResult
		{
			get { return GetRealResult(); }
		}

		public string Expression
		{
			get { return expression; }
			set { SetExpression(value); }
		}

		#endregion
	}
}
