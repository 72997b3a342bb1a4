/*
 * Defines the tokens, values and expression tree of a small scripting language, plus one cursor
 * over source text and one over the token list. Calculate on a tree root recurses: each TNodeNode
 * calculates its operands and combines them, a TNodeValue returns itself, and a TNodeDynamic hands
 * the lookup or call to its owner TNode. TNodeValue converts freely between int, float and string,
 * and those conversions decide how operators mix types. ToXMLString on any node dumps the same
 * tree as nested XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;

/// <summary>
/// The numeric values follow member order, so inserting a member shifts every later value;
/// TNTYPE_NONE (0) also doubles as the no-operator marker of TNodeNode.
/// </summary>
public enum TNodeElementType
{
    TNTYPE_NONE = 0,
    TNTYPE_INTEGER_NUMBER,
    TNTYPE_FLOAT_NUMBER,
    TNTYPE_STRING,
    TNTYPE_VARIABLE,
    TNTYPE_PROPERTY,
    TNTYPE_FUNCTION,
    TNTYPE_METHOD,
    TNTYPE_LEFT_BRACKET,
    TNTYPE_RIGHT_BRACKET,
    TNTYPE_COMMA,
    TNTYPE_SEMICOLON,
    TNTYPE_OPERATOR_NOT,
    TNTYPE_BITWISE_NOT,
    TNTYPE_PLUS,
    TNTYPE_MINUS,
    TNTYPE_MUL,
    TNTYPE_DIV,
    TNTYPE_INT_DIVISION,
    TNTYPE_EQUAL,
    TNTYPE_OPERATOR_NOT_EQUAL,
    TNTYPE_LESS,
    TNTYPE_LESS_OR_EQUAL,
    TNTYPE_GREATER,
    TNTYPE_GREATER_OR_EQUAL,
    TNTYPE_LOGIC_AND,
    TNTYPE_LOGIC_OR,
    TNTYPE_BITWISE_AND,
    TNTYPE_BITWISE_OR,
    TNTYPE_XOR,
    TNTYPE_BINARY_SHIFT_LEFT,
    TNTYPE_BINARY_SHIFT_RIGHT,
    TNTYPE_ASSIGN,
    TNTYPE_PLUS_EQUAL,
    TNTYPE_MINUS_EQUAL,
    TNTYPE_MUL_EQUAL,
    TNTYPE_DIV_EQUAL,
    TNTYPE_INT_DIVISION_EQUAL,
    TNTYPE_XOR_EQUAL,
    TNTYPE_BITWISE_AND_EQUAL,
    TNTYPE_BITWISE_OR_EQUAL,
    TNTYPE_BINARY_SHIFT_LEFT_EQUAL,
    TNTYPE_BINARY_SHIFT_RIGHT_EQUAL
}

public enum TNodeElementClass
{
    TNCLASS_CONSTANT,
    TNCLASS_DYNAMIC,
    TNCLASS_BRACKET,
    TNCLASS_DIVIDER,
    TNCLASS_UNARY,
    TNCLASS_BINARY,
    TNCLASS_UNARY_OR_BINARY
}

/// <summary>
/// The operator of a TNodeNode: TNOP_NONE is a node holding just element1.
/// </summary>
public static class TNodeOperator
{
    /// <summary>
    /// Because this equals TNTYPE_NONE, a node with this op takes the pass-through branch of
    /// TNodeNode.Calculate.
    /// </summary>
    public const TNodeElementType TNOP_NONE = TNodeElementType.TNTYPE_NONE;
}

/// <summary>
/// Shared by tokens and tree nodes, so an operand of a TNodeNode can be a value, a dynamic or a
/// further node.
/// </summary>
public interface ITNode
{
    TNodeValue Calculate();
    string ToXMLString();
}

/// <summary>
/// One token of an expression: operator, bracket or divider. Operands are the subclasses.
/// </summary>
public class TNodeElement : ITNode
{
    public TNodeElementClass cls;
    public TNodeElementType type;
    public int position;

    public TNodeElement(TNodeElementClass cls, TNodeElementType type, int position)
    {
        this.cls = cls;
        this.type = type;
        this.position = position;
    }

    public string Show()
    {
        return cls + " " + type + " at " + position;
    }

    /// <summary>
    /// Tokens that are not operands, such as brackets, commas and bare operators, throw if
    /// calculated; only TNodeValue and TNodeDynamic override this.
    /// </summary>
    public virtual TNodeValue Calculate()
    {
        throw new Exception("Can not calculate " + Show());
    }

    public virtual string ToXMLString()
    {
        return "<element class=\"" + cls + "\" type=\"" + type + "\"/>";
    }
}

/// <summary>
/// An int, float or string value. Get* convert between them: float to int truncates, a string
/// that is not a number reads as 0, numbers print with the invariant culture.
/// </summary>
public class TNodeValue : TNodeElement
{
    public int intValue;
    public float floatValue;
    public string stringValue;

    /// <summary>
    /// Starts as integer 0 at position 0; the conversion operators below build on it and then
    /// switch type through Set*.
    /// </summary>
    public TNodeValue() : base(TNodeElementClass.TNCLASS_CONSTANT, TNodeElementType.TNTYPE_INTEGER_NUMBER, 0)
    {
    }

    public TNodeValue(TNodeElementType valueType, int position) : base(TNodeElementClass.TNCLASS_CONSTANT, valueType, position)
    {
    }

    public static implicit operator TNodeValue(int v)
    {
        TNodeValue r = new TNodeValue();
        r.SetInt(v);
        return r;
    }

    public static implicit operator TNodeValue(float v)
    {
        TNodeValue r = new TNodeValue();
        r.SetFloat(v);
        return r;
    }

    public static explicit operator TNodeValue(string v)
    {
        TNodeValue r = new TNodeValue();
        r.SetString(v);
        return r;
    }

    /// <summary>
    /// Only type and the matching field change; the other fields keep old content, which Get* never
    /// reads because it switches on type first.
    /// </summary>
    public void SetInt(int v)
    {
        type = TNodeElementType.TNTYPE_INTEGER_NUMBER;
        intValue = v;
    }

    public void SetFloat(float v)
    {
        type = TNodeElementType.TNTYPE_FLOAT_NUMBER;
        floatValue = v;
    }

    public void SetString(string v)
    {
        type = TNodeElementType.TNTYPE_STRING;
        stringValue = v;
    }

    /// <summary>
    /// Int returns directly and float truncates toward zero (2.9 gives 2, -2.9 gives -2). Any other
    /// type is read as text: whole-number text parses directly, otherwise the float reading is
    /// truncated, so "3.7" gives 3 and "abc" or null gives 0.
    /// </summary>
    public int GetInt()
    {
        switch (type)
        {
            case TNodeElementType.TNTYPE_INTEGER_NUMBER: return intValue;
            case TNodeElementType.TNTYPE_FLOAT_NUMBER: return (int)floatValue;
        }
        int i;
        if (int.TryParse(stringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
            return i;
        return (int)GetFloat();
    }

    /// <summary>
    /// NumberStyles.Float with the invariant culture accepts "1.5", "-2e3" and surrounding spaces,
    /// but not "1,5" or thousands separators; unparsable or null text gives 0.
    /// </summary>
    public float GetFloat()
    {
        switch (type)
        {
            case TNodeElementType.TNTYPE_INTEGER_NUMBER: return intValue;
            case TNodeElementType.TNTYPE_FLOAT_NUMBER: return floatValue;
        }
        float f;
        if (float.TryParse(stringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
            return f;
        return 0f;
    }

    /// <summary>
    /// Floats use the default float format, so 0.5f prints as 0.5 and 1e10f as 1E+10; a null string
    /// prints as empty.
    /// </summary>
    public string GetString()
    {
        switch (type)
        {
            case TNodeElementType.TNTYPE_INTEGER_NUMBER: return intValue.ToString(CultureInfo.InvariantCulture);
            case TNodeElementType.TNTYPE_FLOAT_NUMBER: return floatValue.ToString(CultureInfo.InvariantCulture);
        }
        return stringValue ?? string.Empty;
    }

    /// <summary>
    /// Returns this very instance, so a tree with op NONE or unary plus can hand back the constant
    /// stored in it rather than a copy.
    /// </summary>
    public override TNodeValue Calculate()
    {
        return this;
    }

    public override string ToXMLString()
    {
        // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities, keeping the
        // value text valid inside the element.
        return "<value type=\"" + type + "\">" + SecurityElement.Escape(GetString()) + "</value>";
    }
}

/// <summary>
/// A variable (name), property (obj.name), function (name(...)) or method (obj.name(...)).
/// Reading or calling goes to the owner's ExecuteCustomFunction, which evaluates the parameters
/// itself; assigning goes to the owner's AssignCustomVariable.
/// </summary>
public class TNodeDynamic : TNodeElement
{
    /// <summary>
    /// Both reading and assigning go through this owner, so a null owner makes either one throw.
    /// </summary>
    public TNode owner;
    /// <summary>
    /// Starts empty rather than null, so ToXMLString can print it without a check.
    /// </summary>
    public string objectName = string.Empty;
    public string propertyName = string.Empty;
    /// <summary>
    /// Kept as unevaluated trees; ToXMLString writes a null entry as an empty param element.
    /// </summary>
    public List<ITNode> parameters = new List<ITNode>();

    public TNodeDynamic(TNodeElementType type, int position, TNode owner) : base(TNodeElementClass.TNCLASS_DYNAMIC, type, position)
    {
        this.owner = owner;
    }

    public override TNodeValue Calculate()
    {
        return owner.ExecuteCustomFunction(this);
    }

    public override string ToXMLString()
    {
        string s = "<dynamic type=\"" + type + "\" object=\"" + objectName + "\" name=\"" + propertyName + "\">";
        foreach (ITNode p in parameters)
            s += "<param>" + (p != null ? p.ToXMLString() : "") + "</param>";
        return s + "</dynamic>";
    }
}

/// <summary>
/// An operator with its operands. op NONE holds just element1; a unary operator has no element2.
/// Results are new values, operands are never changed. Int with int gives int (so / divides
/// whole numbers, % is the remainder), a float makes it float, + with a string joins text.
/// Comparisons and logic give 1 or 0; comparing with a string compares text.
/// </summary>
public class TNodeNode : ITNode
{
    public TNodeNode parent;
    public TNodeElementType op;
    public ITNode element1;
    public ITNode element2;

    /// <summary>
    /// The order of checks matters: logic and assignment ops come first because they must not
    /// evaluate both operands eagerly or must not read the target, then a missing element2 selects
    /// a unary form, and everything else goes to Apply.
    /// </summary>
    public TNodeValue Calculate()
    {
        switch (op)
        {
            case TNodeElementType.TNTYPE_NONE: return element1.Calculate();
            // && short-circuits, so element2 is not calculated when element1 is 0 and any
            // assignment or call in it is skipped: 0 && (x = 5) gives 0 and leaves x unchanged.
            case TNodeElementType.TNTYPE_LOGIC_AND: return (element1.Calculate().GetInt() != 0 && element2.Calculate().GetInt() != 0) ? 1 : 0;
            // Here element2 is calculated only when element1 gives 0.
            case TNodeElementType.TNTYPE_LOGIC_OR: return (element1.Calculate().GetInt() != 0 || element2.Calculate().GetInt() != 0) ? 1 : 0;
            // element1 is never calculated for a plain assignment; it only names the target, and
            // the result is whatever AssignCustomVariable returns.
            case TNodeElementType.TNTYPE_ASSIGN: return Assign(element2.Calculate());
            // Compound forms first read the target through Apply, combine, then store: with x = 3,
            // x += 2 computes 3 + 2 and assigns int 5, while with x = "a" it assigns "a2".
            case TNodeElementType.TNTYPE_PLUS_EQUAL: return Assign(Apply(TNodeElementType.TNTYPE_PLUS));
            case TNodeElementType.TNTYPE_MINUS_EQUAL: return Assign(Apply(TNodeElementType.TNTYPE_MINUS));
            case TNodeElementType.TNTYPE_MUL_EQUAL: return Assign(Apply(TNodeElementType.TNTYPE_MUL));
            case TNodeElementType.TNTYPE_DIV_EQUAL: return Assign(Apply(TNodeElementType.TNTYPE_DIV));
            case TNodeElementType.TNTYPE_INT_DIVISION_EQUAL: return Assign(Apply(TNodeElementType.TNTYPE_INT_DIVISION));
            case TNodeElementType.TNTYPE_XOR_EQUAL: return Assign(Apply(TNodeElementType.TNTYPE_XOR));
            case TNodeElementType.TNTYPE_BITWISE_AND_EQUAL: return Assign(Apply(TNodeElementType.TNTYPE_BITWISE_AND));
            case TNodeElementType.TNTYPE_BITWISE_OR_EQUAL: return Assign(Apply(TNodeElementType.TNTYPE_BITWISE_OR));
            case TNodeElementType.TNTYPE_BINARY_SHIFT_LEFT_EQUAL: return Assign(Apply(TNodeElementType.TNTYPE_BINARY_SHIFT_LEFT));
            case TNodeElementType.TNTYPE_BINARY_SHIFT_RIGHT_EQUAL: return Assign(Apply(TNodeElementType.TNTYPE_BINARY_SHIFT_RIGHT));
        }
        // Any other op with no element2 falls through to Apply, where calculating the null
        // element2 throws.
        if (element2 == null)
        {
            TNodeValue a = element1.Calculate();
            switch (op)
            {
                // Text that does not parse as a number reads as 0, so !"abc" gives 1.
                case TNodeElementType.TNTYPE_OPERATOR_NOT: return a.GetInt() == 0 ? 1 : 0;
                case TNodeElementType.TNTYPE_BITWISE_NOT: return ~a.GetInt();
                // Negation keeps an int as int and turns anything else into float: -(7) is int -7,
                // -("2.5") is float -2.5.
                case TNodeElementType.TNTYPE_MINUS: return a.type == TNodeElementType.TNTYPE_INTEGER_NUMBER ? (TNodeValue)(-a.intValue) : (TNodeValue)(-a.GetFloat());
                // Returns the operand itself unchanged, so +"12" stays a string.
                case TNodeElementType.TNTYPE_PLUS: return a;
            }
        }
        return Apply(op);
    }

    // The left operand must be a variable or property; the owner's assign handler stores the value.
    private TNodeValue Assign(TNodeValue v)
    {
        // The cast throws InvalidCastException when element1 is a constant or a nested node, as in
        // 3 = 4.
        TNodeDynamic dyn = (TNodeDynamic)element1;
        return dyn.owner.AssignCustomVariable(dyn, v);
    }

    private TNodeValue Apply(TNodeElementType binop)
    {
        // Both operands are calculated before the operator is checked, element1 first, so their
        // side effects run in left-to-right order even for comparisons.
        TNodeValue a = element1.Calculate();
        TNodeValue b = element2.Calculate();
        // Any string operand makes the pair text, only two ints make it int, and every other mix,
        // including int with float, goes through GetFloat.
        bool isText = a.type == TNodeElementType.TNTYPE_STRING || b.type == TNodeElementType.TNTYPE_STRING;
        bool isInt = a.type == TNodeElementType.TNTYPE_INTEGER_NUMBER && b.type == TNodeElementType.TNTYPE_INTEGER_NUMBER;
        // Ordinal comparison compares character codes, so 2 < "10" compares "2" with "10" and
        // gives 0 because '2' sorts after '1', and "B" sorts before "a".
        int cmp = isText ? string.CompareOrdinal(a.GetString(), b.GetString()) : (isInt ? a.intValue.CompareTo(b.intValue) : a.GetFloat().CompareTo(b.GetFloat()));
        switch (binop)
        {
            case TNodeElementType.TNTYPE_PLUS:
                // Text wins for +: 1 + "2" gives "12", whereas "2" - 1 goes through GetFloat and
                // gives float 1.
                if (isText)
                    return (TNodeValue)(a.GetString() + b.GetString());
                return isInt ? (TNodeValue)(a.intValue + b.intValue) : (TNodeValue)(a.GetFloat() + b.GetFloat());
            case TNodeElementType.TNTYPE_MINUS: return isInt ? (TNodeValue)(a.intValue - b.intValue) : (TNodeValue)(a.GetFloat() - b.GetFloat());
            case TNodeElementType.TNTYPE_MUL: return isInt ? (TNodeValue)(a.intValue * b.intValue) : (TNodeValue)(a.GetFloat() * b.GetFloat());
            // Int division truncates toward zero (7 / 2 is 3, -7 / 2 is -3) and throws
            // DivideByZeroException on 0; float division by 0 gives infinity or NaN instead.
            case TNodeElementType.TNTYPE_DIV: return isInt ? (TNodeValue)(a.intValue / b.intValue) : (TNodeValue)(a.GetFloat() / b.GetFloat());
            // This token computes the C# remainder: 7 with 3 gives 1, -7 with 3 gives -1, 7.5 with
            // 2 gives 1.5, and an int 0 divisor throws.
            case TNodeElementType.TNTYPE_INT_DIVISION: return isInt ? (TNodeValue)(a.intValue % b.intValue) : (TNodeValue)(a.GetFloat() % b.GetFloat());
            // Equality follows the same type rule: 1 == 1.0 compares floats and gives 1, and "1"
            // == 1.0 compares the text "1" with "1" and also gives 1.
            case TNodeElementType.TNTYPE_EQUAL: return cmp == 0 ? 1 : 0;
            case TNodeElementType.TNTYPE_OPERATOR_NOT_EQUAL: return cmp != 0 ? 1 : 0;
            case TNodeElementType.TNTYPE_LESS: return cmp < 0 ? 1 : 0;
            case TNodeElementType.TNTYPE_LESS_OR_EQUAL: return cmp <= 0 ? 1 : 0;
            case TNodeElementType.TNTYPE_GREATER: return cmp > 0 ? 1 : 0;
            case TNodeElementType.TNTYPE_GREATER_OR_EQUAL: return cmp >= 0 ? 1 : 0;
            // Bitwise ops always use GetInt, so floats truncate first: 5.9 & 3 is 5 & 3, which
            // gives 1.
            case TNodeElementType.TNTYPE_BITWISE_AND: return a.GetInt() & b.GetInt();
            case TNodeElementType.TNTYPE_BITWISE_OR: return a.GetInt() | b.GetInt();
            case TNodeElementType.TNTYPE_XOR: return a.GetInt() ^ b.GetInt();
            // An int shift count is masked to its low 5 bits, so 1 << 33 gives 2; >> keeps the
            // sign, so -8 >> 1 gives -4.
            case TNodeElementType.TNTYPE_BINARY_SHIFT_LEFT: return a.GetInt() << b.GetInt();
            case TNodeElementType.TNTYPE_BINARY_SHIFT_RIGHT: return a.GetInt() >> b.GetInt();
        }
        // Reached for any op not handled above, such as a bracket or comma type stored as op.
        throw new Exception("Unknown operator " + binop);
    }

    public string ToXMLString()
    {
        return "<node op=\"" + op + "\">" + (element1 != null ? element1.ToXMLString() : "") + (element2 != null ? element2.ToXMLString() : "") + "</node>";
    }
}

/// <summary>
/// Character cursor over the source text; reading past the end gives '\0'.
/// </summary>
public class TNodeCursor
{
    public string text;
    /// <summary>
    /// May run past text.Length; Eof and getCurrent both accept that.
    /// </summary>
    public int inx;
    public int savedPosition;

    public TNodeCursor(string text)
    {
        this.text = text;
    }

    public bool Eof()
    {
        return inx >= text.Length;
    }

    public char getCurrent()
    {
        // Returning '\0' past the end lets scanning loops stop without their own bounds checks.
        return inx < text.Length ? text[inx] : '\0';
    }

    public char PassSpaces()
    {
        // Skips space, tab, CR and LF; '\0' is not in the set, so the loop stops at the end of
        // text and returns the first other character or '\0'.
        while (" \t\r\n".IndexOf(getCurrent()) >= 0)
            inx++;
        return getCurrent();
    }

    public void savePosition()
    {
        savedPosition = inx;
    }

    public string getSaved()
    {
        // The length is capped at the text end: with text "abc12", saved 3 and inx 7 this gives
        // "12". If inx is before savedPosition the length is negative and Substring throws.
        return text.Substring(savedPosition, Math.Min(inx, text.Length) - savedPosition);
    }
}

/// <summary>
/// Cursor over the token list; reading past the end gives null.
/// </summary>
public class TNodeExpCursor
{
    public List<TNodeElement> elements;
    public int inx;

    public TNodeExpCursor(List<TNodeElement> elements)
    {
        this.elements = elements;
    }

    public bool Eof()
    {
        return inx >= elements.Count;
    }

    public TNodeElement getCurrent()
    {
        return getCurrent(0);
    }

    /// <summary>
    /// Peeks without moving; a negative offset looks back, and anything out of range gives null, so
    /// getCurrent(-1) at the start is null.
    /// </summary>
    public TNodeElement getCurrent(int offset)
    {
        int i = inx + offset;
        return (i >= 0 && i < elements.Count) ? elements[i] : null;
    }
}
