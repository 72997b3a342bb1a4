/*
 * Parses scenario text with TNode and calculates it, with names resolved through two handlers that
 * store variables in a dictionary and record calls. Because xUnit makes a new instance for each
 * test, every test starts with empty vars and calls. The cases cover operator priority, integer
 * and float arithmetic, string coercion and escapes, assignment, call parameters and parse errors.
 */
using System;
using System.Collections.Generic;
using Xunit;

// The scenario language as the scenario controllers use it: ParseSequence/ParseExpression, then
// Calculate, with names resolved by the two handlers.
public class TNodeTests
{
	Dictionary<string, TNodeValue> vars = new Dictionary<string, TNodeValue>();
	List<TNodeDynamic> calls = new List<TNodeDynamic>();
	TNode tn = new TNode();

	public TNodeTests()
	{
		// A function or method call is recorded and returns 1; any other name is read from vars by
		// objectName.propertyName, and an unknown name gives 0.
		tn.OnCustomFunction = dyn =>
		{
			if (dyn.type == TNodeElementType.TNTYPE_FUNCTION || dyn.type == TNodeElementType.TNTYPE_METHOD)
			{
				calls.Add(dyn);
				return 1;
			}
			TNodeValue v;
			return vars.TryGetValue(dyn.objectName + "." + dyn.propertyName, out v) ? v : (TNodeValue)0;
		};
		tn.OnCustomAssign = (dyn, v) =>
		{
			// A bare name has an empty objectName, so "x" is stored under ".x".
			vars[dyn.objectName + "." + dyn.propertyName] = v;
			return v;
		};
	}

	// Value of the last expression of the sequence, as text.
	string Run(string s)
	{
		// If the sequence is empty, r stays null.
		string r = null;
		foreach (ITNode n in tn.ParseSequence(s))
			r = n.Calculate().GetString();
		return r;
	}

	[Theory]
	[InlineData("2+3*4", "14")]
	[InlineData("(2+3)*4", "20")]
	[InlineData("10-4-3", "3")]
	[InlineData("1 == 2*3 - 5", "1")]
	[InlineData("1<<3+1", "16")]
	[InlineData("5 & 3 | 8", "9")]
	[InlineData("6 ^ 3 == 3", "7")]
	[InlineData("1 || 0 && 0", "1")]
	public void OperatorPriorityAndBrackets(string exp, string result)
	{
		Assert.Equal(result, Run(exp));
	}

	[Theory]
	[InlineData("7/2", "3")]
	[InlineData("7%3", "1")]
	[InlineData("7.0/2", "3.5")]
	[InlineData("2 >= 2.0", "1")]
	[InlineData("\"n\" + 1", "n1")]
	[InlineData("\"3\" * 2", "6")]
	[InlineData("\"ore\" <> \"gold\"", "1")]
	[InlineData("\"\\u0041\\101\\n\"", "AA\n")]
	public void IntFloatAndStringValues(string exp, string result)
	{
		Assert.Equal(result, Run(exp));
	}

	[Theory]
	[InlineData("-1 + -2", "-3")]
	[InlineData("!5", "0")]
	[InlineData("~1", "-2")]
	public void UnaryOperators(string exp, string result)
	{
		Assert.Equal(result, Run(exp));
	}

	[Fact]
	public void AssignmentsGoThroughTheAssignHandler()
	{
		Assert.Equal("70", Run("x = 5; x += 2; x *= 10"));
		Assert.Equal(70, vars[".x"].GetInt());
		Run("Obj.flag = x > 60; Obj.n = 7; Obj.n %= 4");
		Assert.Equal(1, vars["Obj.flag"].GetInt());
		Assert.Equal(3, vars["Obj.n"].GetInt());
	}

	[Fact]
	public void CallsReachTheFunctionHandlerWithTheirParameters()
	{
		// Each call returns 1 from the handler, so the sum is 2.
		Assert.Equal(2, tn.ParseExpression("Mission.ShowAlert(\"hi|привет\", 1+1) + f(3)").Calculate().GetInt());
		Assert.Equal(2, calls.Count);
		Assert.Equal(TNodeElementType.TNTYPE_METHOD, calls[0].type);
		Assert.Equal("Mission", calls[0].objectName);
		Assert.Equal("ShowAlert", calls[0].propertyName);
		Assert.Equal("hi|привет", calls[0].parameters[0].Calculate().GetString());
		Assert.Equal(2, calls[0].parameters[1].Calculate().GetInt());
		Assert.Equal(TNodeElementType.TNTYPE_FUNCTION, calls[1].type);
		Assert.Equal("f", calls[1].propertyName);
		Assert.Equal(3, calls[1].parameters[0].Calculate().GetInt());
	}

	[Fact]
	public void EmptyExpressionsBetweenSemicolonsAreSkipped()
	{
		// Only "1" and "2" are left once the empty pieces are dropped.
		Assert.Equal(2, tn.ParseSequence(";1;; 2;").Count);
	}

	[Theory]
	[InlineData("1, 2")]
	[InlineData("1 +")]
	[InlineData("1 2")]
	[InlineData(", 1")]
	public void BadDividersAndUnfinishedExpressionsThrow(string exp)
	{
		Assert.Throws<Exception>(() => tn.ParseSequence(exp));
	}
}
