/*
 * Wraps one parsed expression used as a record's guard: ParseFromString stores it, and Calculate
 * treats a nonzero integer result as true and a missing expression as false.
 */
using System.Xml.Serialization;
using UnityEngine;

public class ScenarioCondition
{
    public BaseScenarioController parentScenario;
    public string mapName;
    public ITNode tn;

    public ScenarioCondition(BaseScenarioController sc, string name)
    {
        parentScenario = sc;
        mapName = name;
    }

    public bool ParseFromString(TNode t, string s) // Parse from TextArea like string
    {
        tn = null;
        if (s.Length < 1)
            return false;
        tn = t.ParseExpression(s);        
        return true;
    }

    public bool Calculate()
    {
        if (tn == null)
            return false;
        Debug.Log("Calculate condition: " + tn.ToXMLString());
        int condRes = tn.Calculate().GetInt();
        Debug.Log("Result = " + condRes);
        return condRes != 0;
    }
}
