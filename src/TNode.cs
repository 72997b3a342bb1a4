/*
 * Turns expression text into trees in two passes. ParseElement reads characters and makes tokens:
 * operators, brackets, dividers, numeric and string constants, and variable or property names.
 * ParseSequence and ParseExpression gather the whole token list first, so a bad character anywhere
 * throws before any tree is built. ConvertElementsToTree then arranges the tokens into TNodeNode
 * trees, using the priorities the constructor stores in opPris. Each TNodeDynamic token gets this
 * instance when it is created, which gives it a route to the two host callbacks that
 * ExecuteCustomFunction and AssignCustomVariable call.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One instance holds the priority table and the two handlers. Each parse call makes its own
/// cursors, so calls share no parsing state beyond these fields.
/// </summary>
public class TNode
{   
    /// <summary>
    /// Maps each binary operator type to how tightly it binds; a higher number binds tighter.
    /// GetOperatorPriority throws for any type that has no entry here.
    /// </summary>
    public Dictionary<TNodeElementType, int> opPris;
    /// <summary>
    /// Optional host hook. When it is null, ExecuteCustomFunction returns 0 instead of calling out.
    /// </summary>
    public OnCustomFunctionHandler OnCustomFunction;
    /// <summary>
    /// Optional host hook. When it is null, AssignCustomVariable returns the value it was given.
    /// </summary>
    public OnCustomAssignHandler OnCustomAssign;

    /// <summary>
    /// Fills opPris. Every binary operator type the P_ scanners can produce has an entry, so tree
    /// building never reaches the unknown-priority exception for scanned input. Entries are added
    /// with Add, so listing a type twice would throw ArgumentException.
    /// </summary>
    public TNode()
    {
        // From tightest to loosest: ~ 190, ! 170, * / % 160, + - 150, shifts 140, relational 130,
        // == and != 120, & 110, ^ 100, | 90, && 80, || 70, and every assignment form at 40.
        Dictionary<TNodeElementType, int> op_dict = new Dictionary<TNodeElementType, int>();
        //priorities start from 40 as from lowest assignment operator, and steps by 10
        op_dict.Add(TNodeElementType.TNTYPE_OPERATOR_NOT        , 170);
        op_dict.Add(TNodeElementType.TNTYPE_OPERATOR_NOT_EQUAL  , 120);

        // The % character is scanned as TNTYPE_INT_DIVISION (see P_intdivORintdivEqual), so it
        // shares the multiplicative level with * and /.
        op_dict.Add(TNodeElementType.TNTYPE_INT_DIVISION        , 160);
        op_dict.Add(TNodeElementType.TNTYPE_INT_DIVISION_EQUAL  , 40 );

        op_dict.Add(TNodeElementType.TNTYPE_BITWISE_NOT         , 190);

        op_dict.Add(TNodeElementType.TNTYPE_XOR                 , 100);
        op_dict.Add(TNodeElementType.TNTYPE_XOR_EQUAL           , 40 );

        // Plain and compound assignments all share 40. Equal priorities climb in
        // ConvertElementsToTree, so a = b = c groups as (a = b) = c.
        op_dict.Add(TNodeElementType.TNTYPE_ASSIGN              , 40 );
        op_dict.Add(TNodeElementType.TNTYPE_EQUAL               , 120);

        op_dict.Add(TNodeElementType.TNTYPE_PLUS                , 150);
        op_dict.Add(TNodeElementType.TNTYPE_PLUS_EQUAL          , 40 );

        op_dict.Add(TNodeElementType.TNTYPE_MINUS               , 150);
        op_dict.Add(TNodeElementType.TNTYPE_MINUS_EQUAL         , 40 );

        op_dict.Add(TNodeElementType.TNTYPE_MUL                 , 160);
        op_dict.Add(TNodeElementType.TNTYPE_MUL_EQUAL           , 40 );

        op_dict.Add(TNodeElementType.TNTYPE_BITWISE_AND_EQUAL   , 40 );
        op_dict.Add(TNodeElementType.TNTYPE_BITWISE_AND         , 110);
    
        op_dict.Add(TNodeElementType.TNTYPE_LOGIC_AND           , 80);

        op_dict.Add(TNodeElementType.TNTYPE_BITWISE_OR_EQUAL    , 40 );
        op_dict.Add(TNodeElementType.TNTYPE_BITWISE_OR          , 90);

        op_dict.Add(TNodeElementType.TNTYPE_LOGIC_OR            , 70);

        op_dict.Add(TNodeElementType.TNTYPE_DIV_EQUAL           , 40 );
        op_dict.Add(TNodeElementType.TNTYPE_DIV                 , 160);

        op_dict.Add(TNodeElementType.TNTYPE_LESS_OR_EQUAL       , 130);

        op_dict.Add(TNodeElementType.TNTYPE_BINARY_SHIFT_LEFT_EQUAL, 40 );
        // Shifts sit between additive and relational operators, so a << 1 + 2 groups as a << (1 +
        // 2), and a << 1 < b groups as (a << 1) < b.
        op_dict.Add(TNodeElementType.TNTYPE_BINARY_SHIFT_LEFT   , 140);

        op_dict.Add(TNodeElementType.TNTYPE_LESS                , 130);

        op_dict.Add(TNodeElementType.TNTYPE_GREATER_OR_EQUAL    , 130);

        op_dict.Add(TNodeElementType.TNTYPE_BINARY_SHIFT_RIGHT_EQUAL, 40 );
        op_dict.Add(TNodeElementType.TNTYPE_BINARY_SHIFT_RIGHT  , 140);

        op_dict.Add(TNodeElementType.TNTYPE_GREATER             , 130);

        opPris = op_dict;
    }

    /// <summary>
    /// Hands a call to the host. The TNodeDynamic carries the names set by P_variable and, for
    /// calls, the parameters list that ConvertElementsToTree fills. The fallback (TNodeValue)0
    /// depends on a conversion from int that TNodeValue declares.
    /// </summary>
    public TNodeValue ExecuteCustomFunction(TNodeDynamic dyn)
    {
        if (OnCustomFunction != null)
        {
            return OnCustomFunction(dyn);
        }
        else
        {
            //safe return value
            return (TNodeValue)0;
        }
    }

    /// <summary>
    /// Whatever the handler returns becomes this method's result, so the handler may replace the
    /// assigned value. With no handler the value passes through unchanged.
    /// </summary>
    public TNodeValue AssignCustomVariable(TNodeDynamic dyn, TNodeValue value)
    {
        if (OnCustomAssign != null)
        {
            return OnCustomAssign(dyn, value);
        }
        else
        {
            return value;
        }
    }

    /// <summary>
    /// Splits the input at top-level semicolons into separate trees, all built from one shared
    /// token cursor. Each ConvertElementsToTree call stops at a semicolon without consuming it, and
    /// this loop steps over it. For a=1;;b=2 the list holds two trees. Input that yields no tokens
    /// returns an empty list.
    /// </summary>
    public List<ITNode> ParseSequence(string str)
    {
        List<ITNode> seq = new List<ITNode>();
        TNodeCursor cur = new TNodeCursor(str);
        //parsing elements line
        List<TNodeElement> lineOfElements = new List<TNodeElement>();
        // ParseElement moves the cursor past spaces and one token. A null result is dropped: it
        // comes back when PassSpaces returns 0.
        while (!cur.Eof())
        {
            TNodeElement el = (TNodeElement)ParseElement(cur);
            if (el != null)
            {
                lineOfElements.Add(el);
            }
            else
            {
                //skip zero elements, for example - comment
            }
        }
        if (lineOfElements.Count > 0)
        {
            TNodeExpCursor eCur = new TNodeExpCursor(lineOfElements);
            // Each pass consumes one expression. After it, only the end of input or a semicolon
            // may follow. A trailing semicolon just ends the loop and adds no extra entry.
            while (!eCur.Eof())
            {
                ITNode exp = ConvertElementsToTree(eCur);
                // Null comes back for an empty expression, such as the gap in a;;b, and it is not
                // added to the list.
                if (exp != null)
                {
                    seq.Add(exp);
                }
                //check if there is next expression delimited by colon or it's last.
                if (eCur.Eof()) break;
                TNodeElement el = eCur.getCurrent();
                if (el.cls == TNodeElementClass.TNCLASS_DIVIDER && el.type == TNodeElementType.TNTYPE_SEMICOLON)
                {
                    //skip semicolon
                    eCur.inx++;
                }
                else
                {
                    throw new Exception("Wrong divider between expressions! " + el.Show());
                }
            }
        }
        //parsing
        return seq;
    }

    /// <summary>
    /// Tokenizes the same way as ParseSequence but builds only one tree. For a = 1; b = 2 it
    /// returns at the semicolon with the tree for a = 1, and the rest is never examined. It returns
    /// null when no tokens were produced or when the input starts with a semicolon.
    /// </summary>
    public ITNode ParseExpression(string str)
    {
        // Writes the raw input to the Unity console on every call.
        Debug.Log(str);
        TNodeCursor cur = new TNodeCursor(str);
        //parsing elements line
        List<TNodeElement> lineOfElements = new List<TNodeElement>();
        while (!cur.Eof())
        {
            TNodeElement el = (TNodeElement)ParseElement(cur);
            if (el != null)
            {
                lineOfElements.Add(el);
            }
            else
            {
                //skip zero elements, for example - comment
            }
        }
        //parsing
        if (lineOfElements.Count > 0)
        {
            TNodeExpCursor eCur = new TNodeExpCursor(lineOfElements);
            return ConvertElementsToTree(eCur);
        }
        return null;
    }

    /// <summary>
    /// Looks up opPris instead of using a default, so an operator type without an entry stops the
    /// parse with an exception.
    /// </summary>
    public int GetOperatorPriority(TNodeElementType t)
    {
        if (opPris.ContainsKey(t))
        {
            return opPris[t];
        }
        else
        {
            throw new Exception("Unknown priority for operation " + t.ToString());
        }
    }

    /// <summary>
    /// Entry point for a top-level expression: level 0 and not inside a parameter list. Here a
    /// semicolon or the end of input ends the expression, and a stray comma or right bracket
    /// throws.
    /// </summary>
    public ITNode ConvertElementsToTree(TNodeExpCursor cc)
    {
        return ConvertElementsToTree(cc, 0, false);
    }

    /// <summary>
    /// Builds an operator-precedence tree from the tokens by switching between two states. State 0
    /// expects an optional prefix operator and then an operand: a constant, a name, a call or a
    /// bracketed sub-expression. State 1 expects a binary operator or something that ends the
    /// expression. Nodes link down through element1/element2 and up through parent along the right
    /// spine. level counts bracket nesting, and isParameter marks an argument list; together they
    /// decide whether ; , ) and the end of input close the expression or throw.
    /// </summary>
    public ITNode ConvertElementsToTree(TNodeExpCursor cc, int level, bool isParameter)
    {
        // Root of the result. It is replaced when a lower-priority operator is lifted above the
        // whole tree.
        TNodeNode top = null;
        // Deepest node on the right spine. Its element2 is the slot that receives the next
        // operand.
        TNodeNode current = null;
        int parseState = 0;//flag that means what we have already parsed - 0 - unary_operand_element, 1 - operator
        bool eof = false;
        // Set once a binary operator has been read in this call and never cleared. In state 0 it
        // turns the end of input or a ) into a missing-second-operand error.
        bool bop = false;
        // Prefix operator waiting for its operand. It is applied to the next operand and then
        // cleared.
        TNodeElementType unary_element_type = TNodeElementType.TNTYPE_NONE;
        while (!eof)
        {
            if (parseState == 0)
            {
                //we are waiting for unary operators, operand, or left bracket
                TNodeElement el = cc.getCurrent();
                // End of input where an operand is expected. In state 0, current is empty only
                // before the first operand and bop is set after any operator. So only a completely
                // empty top-level expression returns null; every other case reports what was left
                // open.
                if (cc.Eof())
                {
                    if (bop)
                    {
                        throw new Exception("Unexpected end of expression");
                    }
                    if (level > 0)
                    {
                        throw new Exception("Unexpected end of sub-expression");
                    }
                    if (isParameter)
                    {
                        throw new Exception("Unexpected end of parameter list");
                    }
                    if (unary_element_type != TNodeElementType.TNTYPE_NONE)
                    {
                        throw new Exception("Unexpected end of expression (unary operand expected)");
                    }
                    else return null;
                }
                // An empty expression, as between two semicolons: the semicolon is left for
                // ParseSequence to skip.
                if (el.cls == TNodeElementClass.TNCLASS_DIVIDER && el.type == TNodeElementType.TNTYPE_SEMICOLON && current == null && unary_element_type == TNodeElementType.TNTYPE_NONE && level == 0 && !isParameter)
                {
                    return null;
                }
                //skip this element, we've got it
                cc.inx++;
                //check datatype of element
                if (el.cls == TNodeElementClass.TNCLASS_UNARY || el.cls == TNodeElementClass.TNCLASS_UNARY_OR_BINARY)
                {
                    //unary or unary-binary operator before left operand, like !a, -a
                    //is there one? if not - first one, else - error
                    if (unary_element_type == TNodeElementType.TNTYPE_NONE)
                    {
                        //yes, not assigned yet, store 
                        unary_element_type = el.type;
                        //stay same stage
                    }
                    else
                    {
                        // At most one prefix operator may be pending, so --b and !-b throw here. A
                        // leading + or - counts as prefix in state 0, so a - -b still parses, with
                        // the second minus negating b.
                        throw new Exception("Consecutive unary operations are not allowed");
                    }
                }
                else if (el.cls == TNodeElementClass.TNCLASS_BRACKET && el.type == TNodeElementType.TNTYPE_RIGHT_BRACKET)
                {
                    // A ) where an operand is expected, already consumed. It is accepted only for
                    // an empty argument: f() and the last argument of f(a,) return null, and the
                    // caller stores that null as a parameter.
                    if (bop)
                    {
                        throw new Exception("Unexpected right bracket (second operand expected)");
                    }
                    if (isParameter && unary_element_type == TNodeElementType.TNTYPE_NONE)
                    {
                        return null;
                    }
                    throw new Exception("Unexpected right bracket (unary operand expected)");
                }
                else
                {
                    //possibly operand
                    //only operands, processed brackets, and now dynamics
                    ITNode oper = null;
                    bool operand_found = false;
                    // The recursive call shares cc and returns with the cursor just past its
                    // matching ). Its tree becomes one operand, so its operators are never
                    // compared with outer ones: in (a + b) * c the MUL node takes the whole PLUS
                    // node as element1.
                    if (el.cls == TNodeElementClass.TNCLASS_BRACKET && el.type == TNodeElementType.TNTYPE_LEFT_BRACKET)
                    {
                        //parse inner expression, pass forward recursion level 
                        oper = ConvertElementsToTree(cc, level + 1, isParameter);
                        //we must have set it as operator
                        operand_found = true;
                    }
                    else if (el.cls == TNodeElementClass.TNCLASS_CONSTANT)
                    {
                        //let's take constant as operator
                        oper = el;
                        // A constant token is used as the operand directly, without wrapping.
                        operand_found = true;
                    }
                    else if (el is TNodeDynamic)
                    {
                        //first - look ahead, for function or method
                        TNodeDynamic de = (TNodeDynamic)el;
                        // One token of lookahead decides whether a name is a call. If ( follows, a
                        // variable becomes TNTYPE_FUNCTION and obj.prop becomes TNTYPE_METHOD. The
                        // type is changed on the token object itself, and the argument list is
                        // then read.
                        if (!cc.Eof())
                        {
                            TNodeElement ellp = cc.getCurrent();
                            if (ellp.cls == TNodeElementClass.TNCLASS_BRACKET && ellp.type == TNodeElementType.TNTYPE_LEFT_BRACKET)
                            {
                                de = (TNodeDynamic)el;
                                if (el.type == TNodeElementType.TNTYPE_VARIABLE)
                                {
                                    de.type = TNodeElementType.TNTYPE_FUNCTION;
                                }
                                else if (el.type == TNodeElementType.TNTYPE_PROPERTY)
                                {
                                    de.type = TNodeElementType.TNTYPE_METHOD;
                                }
                                //skip open bracket, use it
                                cc.inx++;
                                //read parameters
                                List<ITNode> parameters = new List<ITNode>();
                                // Each argument is parsed as its own expression with isParameter
                                // set, so bracket levels restart at 0 inside it. The sub-call
                                // returns after consuming the comma or ) that ended the argument,
                                // and that token is read back at offset -1. For f(a, b + 1) the
                                // list becomes the tree for a, then PLUS(b, 1).
                                while (!cc.Eof())
                                {
                                    //parse next expression with level 0
                                    ITNode p = ConvertElementsToTree(cc, 0, true);
                                    parameters.Add(p);
                                    TNodeElement ppl = cc.getCurrent(-1);
                                    if (ppl.cls == TNodeElementClass.TNCLASS_BRACKET && ppl.type == TNodeElementType.TNTYPE_RIGHT_BRACKET)
                                    {
                                        //end last parameter
                                        break;
                                    }
                                    else if (ppl.cls == TNodeElementClass.TNCLASS_DIVIDER && ppl.type == TNodeElementType.TNTYPE_COMMA)
                                    {
                                        //comma, continue
                                    }
                                    else
                                    {
                                        throw new Exception("Unknown divider " + ppl.cls + ", " + ppl.type + " used to break parameter");
                                    }
                                }
                                // The input ended before the call's closing bracket.
                                TNodeElement last = cc.getCurrent(-1);
                                if (!(last.cls == TNodeElementClass.TNCLASS_BRACKET && last.type == TNodeElementType.TNTYPE_RIGHT_BRACKET))
                                {
                                    throw new Exception("Unexpected end of parameter list");
                                }
                                de.parameters = parameters;
                            }
                        }
                        //otherwise - just operand
                        oper = de;
                        operand_found = true;
                    }
                    //if we found something, add it
                    if (operand_found)
                    {
                        // A pending prefix operator wraps the operand before it is attached, so -a
                        // * b gives MUL(MINUS a, b). Prefix operators therefore bind tighter than
                        // any binary operator, whatever opPris holds for them.
                        if (unary_element_type != TNodeElementType.TNTYPE_NONE)
                        {
                            oper = new TNodeNode { op = unary_element_type, element1 = oper };
                            unary_element_type = TNodeElementType.TNTYPE_NONE;
                        }
                        //first operand
                        if (current == null)
                        {
                            // The first operand goes into a root node whose op is TNTYPE_NONE. A
                            // lone operand such as 5 is therefore returned wrapped in this node,
                            // not as the bare constant.
                            current = new TNodeNode();
                            current.parent = null;
                            current.op = TNodeElementType.TNTYPE_NONE;
                            current.element1 = oper;
                            current.element2 = null;
                            top = current;
                        }
                        else
                        {
                            // A binary operator has just been read, and current.element2 is its
                            // empty right slot.
                            current.element2 = oper;
                        }
                        //go to next state
                        //collect next operator
                        parseState = 1;
                    }
                    else
                    {
                        throw new Exception("Unexpected element " + el.cls + ", " + el.type + " found");
                    }
                }
            }
            else
            {
                //we are waiting for binary operators, or semicolon or closing bracket
                TNodeElement el = cc.getCurrent();
                // End of input after a complete operand. It ends the expression only at top level;
                // inside brackets or an argument list the closing ) is missing.
                if (cc.Eof())
                {
                    //end of line
                    if (level > 0)
                    {
                        throw new Exception("Unexpected end of sub-expression (binary operator or closing bracket expected)");
                    }
                    if (isParameter)
                    {
                        throw new Exception("Unexpected end of parameter (closing bracket expected)");
                    }
                    return top;
                }
                // Checked before the cursor moves, so the semicolon is left for ParseSequence to
                // consume.
                if (el.cls == TNodeElementClass.TNCLASS_DIVIDER && el.type == TNodeElementType.TNTYPE_SEMICOLON)
                {
                    //seems like end of expression
                    if (level > 0)
                    {
                        throw new Exception("Unexpected semicolon detected (binary operator or closing bracket expected)");
                    }
                    if (isParameter)
                    {
                        throw new Exception("Unexpected semicolon detected (closing bracket expected)");
                    }
                    return top;
                }
                //skip this element, we've got it
                cc.inx++;
                // The comma has already been consumed. It ends an argument only directly at
                // argument level; inside extra brackets, as in f((a, b)), it throws.
                if (el.cls == TNodeElementClass.TNCLASS_DIVIDER && el.type == TNodeElementType.TNTYPE_COMMA)
                {
                    if (level > 0)
                    {
                        throw new Exception("Unexpected comma detected (binary operator or closing bracket expected)");
                    }
                    if (isParameter)
                    {
                        //comma at parameter => ok, but more parameters awaited
                        return top;
                    }
                    throw new Exception("Unexpected comma detected");
                }
                // The ) has already been consumed, so the caller (bracket operand or argument
                // loop) resumes after it.
                if (el.cls == TNodeElementClass.TNCLASS_BRACKET && el.type == TNodeElementType.TNTYPE_RIGHT_BRACKET)
                {
                    if (level > 0)
                    {
                        return top;
                    }
                    if (isParameter)
                    {
                        return top;
                    }
                    throw new Exception("Unexpected right bracket detected");
                }
                // Binary operators, including + and - read in operator position, are placed by
                // comparing priorities along the right spine.
                if (el.cls == TNodeElementClass.TNCLASS_BINARY || el.cls == TNodeElementClass.TNCLASS_UNARY_OR_BINARY)
                {
                    //here we must control first operand
                    if (current != null)
                    {
                        //there was one for sure, control it's not problematic
                        if (current.op != TNodeElementType.TNTYPE_NONE)
                        {
                            int priori = GetOperatorPriority(el.type);
                            int old_priori = GetOperatorPriority(current.op);
                            // When the new operator binds tighter, it takes current's right
                            // operand as its left one and hangs below current. Trace for a + b *
                            // c: the root is PLUS(a, b); * at 160 > 150 makes MUL(b, _) the root's
                            // element2, and c later fills MUL's element2.
                            if (priori > old_priori)
                            {
                                //new operation has higher priority, 
                                //tail to head: ... some < old < new
                                //so we create new node, attach old element to it
                                TNodeNode n = new TNodeNode();
                                n.op = el.type;
                                n.element1 = current.element2;
                                current.element2 = n;
                                n.parent = current;
                                n.element2 = null;
                                current = n;
                            }
                            else
                            {
                                //or, new operator has lower priority, 
                                //ex: tail to head: ... som2 < old < new
                                TNodeNode n1 = current.parent;
                                // Otherwise climb while the ancestor binds at least as tightly,
                                // then put the new node above the last node passed. Climbing stops
                                // only on a strictly lower priority, so equal levels group from
                                // the left: a - b - c gives (a - b) - c.
                                TNodeNode n2 = current;
                                //skip levels with lower or equal priority
                                while (n1 != null)
                                {
                                    int test_priori = GetOperatorPriority(n1.op);
                                    if (test_priori < priori)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        n2 = n1;
                                        n1 = n1.parent;
                                    }
                                }
                                //n1 - parent of new node, n2 - old element
                                //insert before n2
                                TNodeNode nnew = new TNodeNode();
                                nnew.op = el.type;
                                // The climb went past the root. The new node becomes the root,
                                // with the old tree as its left operand; a * b + c gives
                                // PLUS(MUL(a, b), c).
                                if (n1 == null)
                                {
                                    //special case - new node will be first operand
                                    nnew.element1 = n2;
                                    nnew.element2 = null;
                                    nnew.parent = null;
                                    n2.parent = nnew;
                                    current = nnew;
                                    //change top reference
                                    if (top == n2)
                                    {
                                        top = nnew;
                                    }
                                }
                                else
                                {
                                    // The new node takes the place of n1's right child. Trace for
                                    // a = b * c + d: + stops at the ASSIGN root (40 < 150) and
                                    // takes MUL(b, c) as its left side, giving ASSIGN(a,
                                    // PLUS(MUL(b, c), d)).
                                    nnew.element1 = n1.element2;
                                    nnew.element2 = null;
                                    nnew.parent = n1;
                                    n1.element2 = nnew;
                                    n2.parent = nnew;
                                    current = nnew;
                                }
                            }
                        }
                        else
                        {
                            //there was empty node, just set operation type(as in first operand case), remains same
                            current.op = el.type;
                        }
                        //go to next state
                        bop = true;
                    }
                    else
                    {
                        //there wasn't node, expression staters like "* 3", control
                        throw new Exception("Unexpected binary operator (no first operand detected)");
                    }
                    //collect next element
                    parseState = 0;
                }
                else
                {
                    // Reached for an operand or prefix-only token right after a complete operand,
                    // as in a b or a !b.
                    throw new Exception("Unexpected element " + el.cls + ", " + el.type + " found (binary operator expected)");
                }
            }
        }
        throw new Exception("Unexpected termination of parser");
    }

    /// <summary>
    /// Reads one token, choosing the scanner by its first character. The P_ helpers move the cursor
    /// past what they read and record the token's start index. When PassSpaces returns 0, no token
    /// is built and null is returned. Characters outside ASCII letters, digits, underscore and the
    /// listed punctuation throw, so .5 and $a are rejected.
    /// </summary>
    public ITNode ParseElement(TNodeCursor cur)
    {
        //parse element
        if (cur.PassSpaces() != 0)
        {
            char c = cur.getCurrent();
            switch (c)
            {
                case '!': return P_notORnotEqual(cur);
                case '"': return P_stringQuoted(cur);
                case '%': return P_intdivORintdivEqual(cur);
                case '&': return P_andORlogicAnd(cur);
                case '|': return P_orORlogicOr(cur);
                case '\'': return P_stringSingleQuoted(cur);
                // Single-character tokens are built here. Their start is inx - 1 because the
                // cursor has already moved past the character.
                case '(': { cur.inx++; return new TNodeElement(TNodeElementClass.TNCLASS_BRACKET, TNodeElementType.TNTYPE_LEFT_BRACKET, cur.inx - 1); } //(
                case ')': { cur.inx++; return new TNodeElement(TNodeElementClass.TNCLASS_BRACKET, TNodeElementType.TNTYPE_RIGHT_BRACKET, cur.inx - 1); } //)
                case '*': return P_mulORmulEqual(cur);
                case '/': return P_divORdivEqual(cur);
                case '+': return P_plusORplusEqual(cur);
                case ',': { cur.inx++; return new TNodeElement(TNodeElementClass.TNCLASS_DIVIDER, TNodeElementType.TNTYPE_COMMA, cur.inx - 1); } //,
                case ';': { cur.inx++; return new TNodeElement(TNodeElementClass.TNCLASS_DIVIDER, TNodeElementType.TNTYPE_SEMICOLON, cur.inx - 1); } //;
                case '-': return P_minusORminusEqual(cur);
                case '<': return P_lessORleORshiftLeft(cur);
                case '=': return P_equalORset(cur);
                case '>': return P_greaterORgeORshiftRight(cur);
                case '^': return P_xorORxorEqual(cur);
                case '~': { cur.inx++; return new TNodeElement(TNodeElementClass.TNCLASS_UNARY, TNodeElementType.TNTYPE_BITWISE_NOT, cur.inx - 1); } //~

                default:
                    {
                        // Numbers must start with a digit, and names with a letter or underscore.
                        if (digits.IndexOf(c) >= 0)
                        {
                            return P_number(cur);
                        }
                        else
                        {
                            if (letters.IndexOf(c) >= 0)
                            {
                                return P_variable(cur);
                            }
                        }
                        //no variants, so syntax error
                        throw new Exception("Wrong character in Expression");
                    }
            }   
        }
        return null;
    }

    /// <summary>
    /// Character sets used by the scanners. They are ASCII only and count underscore as a letter,
    /// so _x1 is a valid name while 1x is rejected by P_number.
    /// </summary>
    static public readonly string alphaNumeric = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ_0123456789";
    static public readonly string digits = "0123456789";
    static public readonly string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ_";

    /// <summary>
    /// Reads a name and, optionally, a dot and a second name, with spaces allowed around the dot.
    /// The dotted form becomes TNTYPE_PROPERTY with the first name as objectName. The plain form
    /// becomes TNTYPE_VARIABLE with an empty objectName and the name in propertyName.
    /// </summary>
    public ITNode P_variable(TNodeCursor cur)
    {
        cur.savePosition();
        char c;
        while (TNode.alphaNumeric.IndexOf((c = cur.getCurrent())) >= 0)
        {
            cur.inx++;
        }
        // The text read since savePosition, which is the first name.
        string name1 = cur.getSaved();
        // Skips spaces after the name, so the next token starts at a non-space character; this is
        // also what lets obj . prop parse.
        c = cur.PassSpaces();
        if (c == '.')
        {
            cur.inx++;
            c = cur.PassSpaces();
            // The part after the dot must start with a letter or underscore, so a.1 throws here.
            // Only one dot is read, so in a.b.c the second dot fails later in ParseElement.
            if (TNode.letters.IndexOf(c) >= 0)
            {
                // savePosition is called again, so a property's recorded position is that of its
                // second name, not of the object name.
                cur.savePosition();
                while (TNode.alphaNumeric.IndexOf((c = cur.getCurrent())) >= 0)
                {
                    cur.inx++;
                }
                string name2 = cur.getSaved();
                c = cur.PassSpaces();

                return new TNodeDynamic(TNodeElementType.TNTYPE_PROPERTY, cur.savedPosition, this)
                {
                    objectName = name1,
                    propertyName = name2
                };
            }
            //syntax error found, second part of dynamic is expected
            throw new Exception("Wrong name in position " + cur.savedPosition.ToString() + ", property name expected after the dot.");
        }
        return new TNodeDynamic(TNodeElementType.TNTYPE_VARIABLE, cur.savedPosition, this)
        {
            objectName = string.Empty,
            propertyName = name1
        };
    }

    /// <summary>
    /// Returns an integer or float TNodeValue. A hex literal (0x...) or a plain run of digits gives
    /// an integer; a fractional part or an exponent gives a float. The exponent must have a sign,
    /// so 1e+3 gives the float 1000 while 1e3 throws. A letter directly after a number throws, so
    /// 12ab is never split into 12 and ab.
    /// </summary>
    public ITNode P_number(TNodeCursor cur)
    {
        //variants
        //1. int
        //2. int+"e"+int (int exponent)
        //3. int+""+"."+int+(""/"E"/"e"+int) - (int/double value)
        cur.savePosition();
        // The first digit is always consumed. The next character is only looked at, to detect the
        // 0x or 0X prefix.
        char firstChar = cur.getCurrent();
        cur.inx++;
        char nextChar = cur.getCurrent();
        bool numberDetected = false;
        TNodeElementType t_number = TNodeElementType.TNTYPE_INTEGER_NUMBER;
        if (firstChar == '0' && (nextChar == 'x' || nextChar == 'X'))
        {
            //case 1.0 - hexademical
            cur.inx++;
            char c;
            int n_integer = 0;
            // Hex digits are counted so that a bare 0x is rejected.
            while ("0123456789abcdefABCDEF".IndexOf((c = cur.getCurrent())) >= 0)
            {
                cur.inx++;
                n_integer++;
            }
            if (TNode.letters.IndexOf(c) >= 0)
            {
                throw new Exception("Wrong number in position " + cur.savedPosition.ToString() + ", non-letter symbol required here.");
            }
            if (n_integer <= 0)
            {
                throw new Exception("Wrong number in position " + cur.savedPosition.ToString() + ", at least one hex digit required.");
            }
            TNodeValue ret = new TNodeValue(TNodeElementType.TNTYPE_INTEGER_NUMBER, cur.savedPosition);
			// Removes the two-character prefix before parsing. NumberStyles.HexNumber reads eight
			// digits as a 32-bit pattern, so 0xFFFFFFFF gives -1, and a value needing more than 32
			// bits fails and throws below.
			string str = cur.getSaved().Substring(2);
			int num = 0;
            if (int.TryParse(str, NumberStyles.HexNumber, null, out num))
            {
                ret.SetInt(num);
                return ret;
            }
            else
            {
                throw new Exception("Can not parse hex number '" + str + "' in position " + cur.savedPosition.ToString());
            }
        }
        char c1;
        while (TNode.digits.IndexOf((c1 = cur.getCurrent())) >= 0)
        {
            cur.inx++;
        }
        numberDetected = true;
        // A point must be followed by at least one digit: 1.5 is accepted and 1. throws.
        if (c1 == '.')
        {
            cur.inx++;
            int n_integer1 = 0;
            char c;
            while (TNode.digits.IndexOf((c = cur.getCurrent())) >= 0)
            {
                cur.inx++;
                n_integer1++;
            }
            //required at least one digit after point
            if (TNode.letters.IndexOf(c) >= 0 && c != 'E' && c != 'e')//special case - 5.e2
            {
                throw new Exception("Wrong number in position " + cur.savedPosition.ToString() + ", non-letter symbol required here.");
            }
            if (n_integer1 <= 0)
            {
                throw new Exception("Wrong number in position " + cur.savedPosition.ToString() + ", at least one digit required in floating part.");
            }
            t_number = TNodeElementType.TNTYPE_FLOAT_NUMBER;
            numberDetected = true;
        }
        // Reads the current character again, because after a fraction c1 still holds the point.
        c1 = cur.getCurrent();
        // An exponent needs an explicit sign and at least one digit: 2.5e-1 gives 0.25, while 2e+
        // throws.
        if (c1 == 'e' || c1 == 'E')
        {
            cur.inx++;
            char c2 = cur.getCurrent();
            if (c2 == '+' || c2 == '-')
            {
                cur.inx++;
                int n_integer1 = 0;
                char c;
                while (TNode.digits.IndexOf((c = cur.getCurrent())) >= 0)
                {
                    cur.inx++;
                    n_integer1++;
                }
                if (TNode.letters.IndexOf(c) >= 0)
                {
                    throw new Exception("Wrong number in position " + cur.savedPosition.ToString() + ", non-letter symbol required here.");
                }
                if (n_integer1 <= 0)
                {
                    throw new Exception("Wrong number in position " + cur.savedPosition.ToString() + ", at least one digit required in power part.");
                }
                numberDetected = true;
                t_number = TNodeElementType.TNTYPE_FLOAT_NUMBER;
            }
            else
            {
                throw new Exception("Wrong number in position " + cur.savedPosition.ToString() + ", '+' or '-' required.");
            }
        }
        else if (TNode.letters.IndexOf(c1) >= 0)
        {
            // Any other letter directly after the digits makes the literal invalid, for example
            // 7x.
            throw new Exception("Wrong number in position " + cur.savedPosition.ToString() + ", point or 'e' or digit required, but letter found.");
        }
        if (numberDetected)
        {
            TNodeValue ret = new TNodeValue(t_number, cur.savedPosition);
            string str = cur.getSaved();
            if (t_number == TNodeElementType.TNTYPE_INTEGER_NUMBER)
            {
                int num;
                // A plain run of digits too large for int, such as 3000000000, fails TryParse and
                // throws.
                if (int.TryParse(str, out num))
                {
                    ret.SetInt(num);
                    return ret;
                }
                throw new Exception("Can not parse integer number '" + str + "' in position " + cur.savedPosition.ToString());
            }
            float fnum;
            // Invariant culture keeps the point as the decimal separator on any locale. The result
            // is a 32-bit float, so 0.1 is stored only approximately.
            if (float.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out fnum))
            {
                ret.SetFloat(fnum);
                return ret;
            }
            throw new Exception("Can not parse float number '" + str + "' in position " + cur.savedPosition.ToString());
        }
        return null;
    }

    /// <summary>
    /// Each operator scanner records the start index, steps over the first character and looks at
    /// the next one to choose the longer operator when it matches; the cursor ends just past what
    /// was used. A lone ! is prefix-only (TNCLASS_UNARY), while != is binary.
    /// </summary>
    public TNodeElement P_notORnotEqual(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_OPERATOR_NOT_EQUAL, start);
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_UNARY, TNodeElementType.TNTYPE_OPERATOR_NOT, start);
    }
    /// <summary>
    /// = is assignment and == is comparison. a===b scans as == followed by =, and tree building
    /// then throws because = cannot start an operand.
    /// </summary>
    public TNodeElement P_equalORset(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_EQUAL, start);
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_ASSIGN, start);
    }
    /// <summary>
    /// + and - are TNCLASS_UNARY_OR_BINARY, so ConvertElementsToTree treats them as prefix in
    /// operand position and as binary elsewhere. += and -= are always binary.
    /// </summary>
    public TNodeElement P_plusORplusEqual(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_PLUS_EQUAL, start);
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_UNARY_OR_BINARY, TNodeElementType.TNTYPE_PLUS, start);
    }
    public TNodeElement P_mulORmulEqual(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_MUL_EQUAL, start);
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_MUL, start);
    }
    public TNodeElement P_minusORminusEqual(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_MINUS_EQUAL, start);
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_UNARY_OR_BINARY, TNodeElementType.TNTYPE_MINUS, start);
    }
    /// <summary>
    /// &amp; becomes &amp;=, &amp;&amp; or &amp;, checked in that order. &amp;&amp;= scans as
    /// &amp;&amp; followed by =.
    /// </summary>
    public TNodeElement P_andORlogicAnd(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_BITWISE_AND_EQUAL, start);
        }
        else if (c == '&')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_LOGIC_AND, start);
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_BITWISE_AND, start);
    }
    /// <summary>
    /// Same three-way choice for |: |=, || or |.
    /// </summary>
    public TNodeElement P_orORlogicOr(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_BITWISE_OR_EQUAL, start);
        }
        else if (c == '|')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_LOGIC_OR, start);
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_BITWISE_OR, start);
    }
    public TNodeElement P_divORdivEqual(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_DIV_EQUAL, start);
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_DIV, start);
    }
    /// <summary>
    /// % is integer division here, with %= as its compound form.
    /// </summary>
    public TNodeElement P_intdivORintdivEqual(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_INT_DIVISION_EQUAL, start);
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_INT_DIVISION, start);
    }
    public TNodeElement P_xorORxorEqual(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_XOR_EQUAL, start);
        }
        else
        {
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_XOR, start);
        }
    }
    /// <summary>
    /// &lt; looks up to two characters ahead: &lt;= and &lt;&lt;= are matched before falling back
    /// to &lt;&lt; or &lt;.
    /// </summary>
    public TNodeElement P_lessORleORshiftLeft(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_LESS_OR_EQUAL, start);
        }
        else if (c == '<')
        {
            cur.inx++;
            char c1 = cur.getCurrent();
            if (c1 == '=')
            {
                cur.inx++;
                return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_BINARY_SHIFT_LEFT_EQUAL, start);
            }
            else
            {
                return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_BINARY_SHIFT_LEFT, start);
            }
        }
        else if (c == '>')
        {
            //same as !=
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_OPERATOR_NOT_EQUAL, start);
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_LESS, start);
    }
    /// <summary>
    /// Same as the &lt; scanner without the &lt;&gt; case: &gt;=, &gt;&gt;=, &gt;&gt; or &gt;.
    /// </summary>
    public TNodeElement P_greaterORgeORshiftRight(TNodeCursor cur)
    {
        int start = cur.inx;
        cur.inx++;
        char c = cur.getCurrent();
        if (c == '=')
        {
            cur.inx++;
            return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_GREATER_OR_EQUAL, start);
        }
        else if (c == '>')
        {
            cur.inx++;
            char c1 = cur.getCurrent();
            if (c1 == '=')
            {
                cur.inx++;
                return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_BINARY_SHIFT_RIGHT_EQUAL, start);
            }
            else
            {
                return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_BINARY_SHIFT_RIGHT, start);
            }
        }
        return new TNodeElement(TNodeElementClass.TNCLASS_BINARY, TNodeElementType.TNTYPE_GREATER, start);
    }
    public string UnescapeString(string str)
    {
        //place escape sequences here, by unreversible way
        string ret = Regex.Replace(str, @"\\[\'\""\\abfnrtv\?]|\\u[0-9a-fA-F]{4}|\\U[0-9a-fA-F]{8}|\\[0-7]{1,3}", m =>
        {
            switch (m.Value)
            {
                case @"\'": return "'";
                case @"\""":
                    return @"""";
                case @"\\": return "\\";
                case @"\a": return "\a";
                case @"\b": return "\b";
                case @"\f": return "\f";
                case @"\n": return "\n";
                case @"\r": return "\r";
                case @"\t": return "\t";
                case @"\v": return "\v";
                case @"\?": return "?";
                // \uXXXX and \UXXXXXXXX give the character of that hexadecimal code, \NNN of that
                // octal one.
                default:
                    if (m.Value[1] == 'u') return ((char)Convert.ToInt32(m.Value.Substring(2), 16)).ToString();
                    if (m.Value[1] == 'U') return char.ConvertFromUtf32(Convert.ToInt32(m.Value.Substring(2), 16));
                    // Octal takes at most three digits: \101 is 65, A, and \777 gives char 511.
                    // Digits after the third stay as plain text, so \1014 becomes A followed by 4.
                    return ((char)Convert.ToInt32(m.Value.Substring(1), 8)).ToString();
            }
        });
        return ret;
    }
    /// <summary>
    /// In single-quoted literals only \' is an escape; every other backslash is kept, so 'a\nb'
    /// keeps a backslash followed by n.
    /// </summary>
    public string UnescapeStringSingleQuoted(string str)
    {
        //place escape sequences here, by unreversible way
        string ret = Regex.Replace(str, "\\\\[\\x27]", m =>
        {
            switch (m.Value)
            {
                case @"\'": return "'";
                default:
                    return m.Value;
            }
        });
        return ret;
    }

    /// <summary>
    /// Finds the end of a double-quoted literal by stepping over escapes, so an escaped quote does
    /// not end it. The raw body is then handed to UnescapeString. The value's position is the first
    /// character after the opening quote, because savePosition is called after stepping over it.
    /// Input that ends before the closing quote throws.
    /// </summary>
    public TNodeElement P_stringQuoted(TNodeCursor cur)
    {
        cur.inx++;
        cur.savePosition();
        while (!cur.Eof())
        {
            char c = cur.getCurrent();
            if (c == '\\')
            {
                //skip escape caharacter
                cur.inx++;
                //if we have some queue
                if (cur.Eof())
                {
                    throw new Exception("Unexpected end of ESC-series in string at " + cur.inx);
                }
                //check what it is
                char es = cur.getCurrent();
                // Steps over the whole run of octal digits, however long; UnescapeString later
                // converts only the first three.
                if ("01234567".IndexOf(es) >= 0)
                {
                    //no special other - just control octal number contains [0-7] characters
                    while (!cur.Eof())	// cope with EOF inside the escape sequence
                    {
                        cur.inx++;
                        if ("01234567".IndexOf(cur.getCurrent()) < 0)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    //we support 3 escape codes
                    //- \uXXXX, where XXXX is 4 hexadecimal digits - unicode char 16 bit hex value
                    //- \UXXXXXXXX, where XXXXXXXX is 8 hexadecimal digits - unicode 32 bit hex char value
                    //- \CHAR where char is ', ", \, a, b, f, n, r, t, v or ?
                    int n = 0;
                    if (es == 'u') n = 4;
                    else if (es == 'U') n = 8;
                    else
                    {
                        // Any other escape is one character, stepped over here so that \" does not
                        // end the string.
                        cur.inx++;
                    }
                    while (n > 0)
                    {
                        if (cur.Eof())
                        {
                            throw new Exception("Unexpected end of ESC-series in string at " + cur.inx);
                        }
                        cur.inx++;
                        n--;
                    }
                }
            }
            else
            {
                if (c == '"')
                {
                    //some unescaping here
                    string unesc = UnescapeString(cur.getSaved());
                    // The body is read before the cursor steps past the closing quote.
                    cur.inx++;
                    TNodeValue r = new TNodeValue(TNodeElementType.TNTYPE_STRING, cur.savedPosition);
                    r.SetString(unesc);
                    return r;
                }
                cur.inx++;
            }
        }
        throw new Exception("Unexpected end of string at " + cur.inx);
    }
    /// <summary>
    /// Same scan for single-quoted literals, except that after a backslash only an apostrophe is
    /// stepped over. Any other character is left for the loop to read normally.
    /// </summary>
    public TNodeElement P_stringSingleQuoted(TNodeCursor cur)
    {
        cur.inx++;
        cur.savePosition();
        while (!cur.Eof())
        {
            char c = cur.getCurrent();
            if (c == '\\')
            {
                //skip escape caharacter
                cur.inx++;
                //if we have some queue
                if (cur.Eof())
                {
                    throw new Exception("Unexpected end of ESC-series in string at " + cur.inx);
                }
                //check what it is
                char es = cur.getCurrent();
                // The escaped apostrophe is passed here so it cannot close the string: 'it\'s'
                // gives it's.
                if (es == '\'')
                {
                    cur.inx++;
                }
            }
            else
            {
                if (c == '\'')
                {
                    string unesc = UnescapeStringSingleQuoted(cur.getSaved());
                    cur.inx++;
                    TNodeValue r = new TNodeValue(TNodeElementType.TNTYPE_STRING, cur.savedPosition);
                    r.SetString(unesc);
                    return r;
                }
                cur.inx++;
            }
        }
        throw new Exception("Unexpected end of string at " + cur.inx);
    }

    /// <summary>
    /// Signatures of the host hooks. The function handler receives the call's TNodeDynamic with its
    /// name fields and parameters. The assign handler also receives the value being assigned, and
    /// its return becomes AssignCustomVariable's result.
    /// </summary>
    public delegate TNodeValue OnCustomFunctionHandler(TNodeDynamic dyn);
    public delegate TNodeValue OnCustomAssignHandler(TNodeDynamic dyn, TNodeValue value);
}
