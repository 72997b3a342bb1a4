using UnityEngine;

public class MyTable
{
	// Delegate declarations //

	public delegate string OnInsertHandler();

	// Event declarations //
	public event OnInsertHandler OnInsert;

	public MyTable() { }

	public string Show()
	{
		string output = "-BEGIN-";
		// With no handler, the default text is inserted. With several, only the last handler's
		// return value is used.
		if (OnInsert != null)
			output += OnInsert();
		else
			output += "#default insert#";
		output += "-END-";
		return output;
	}
}

public class DelegateTester : MonoBehaviour
{
	public void OnTest()
	{
		// вывод стандартной обработки через делегат
		MyTable table = new MyTable();
		Debug.Log("Default output: " + table.Show());
		
		// назначение делегату кастомного обработчика метода
		table.OnInsert += new MyTable.OnInsertHandler(MyCustomInsert);
		Debug.Log("Customized output: " + table.Show());
		
		// деназначение делегату кастомного обработчика метода
		table.OnInsert -= new MyTable.OnInsertHandler(MyCustomInsert);
		Debug.Log("Rollbacked output: " + table.Show());
	}
	
	public string MyCustomInsert()
	{
		return "#custom insert#";
	}
}
