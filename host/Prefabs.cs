// The prefabs the start scenes load from Resources (ItemPrefabs/...), built by the host.
using TMPro;
using UnityEngine;

public static partial class Scenes
{
	static void RegisterPrefabs()
	{
		Engine.RegisterPrefab("ItemPrefabs/BackGround", BackGround);
		Engine.RegisterPrefab("ItemPrefabs/DialogWindow", DialogWindow);
	}

	// A tiling star field: a mesh whose material holds a 2048x1024 texture.
	static GameObject BackGround()
	{
		GameObject go = new GameObject("BackGround");
		Material material = new Material();
		material.name = "stars";
		material.mainTexture = new Texture2D(2048, 1024);
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		go.AddComponent<BackgroundController>();
		return go;
	}

	// A message and three buttons; each button's caption is a TextMesh Pro label on the button.
	static GameObject DialogWindow()
	{
		GameObject go = Ui("DialogWindow", null);
		DialogWindowController dialog = go.AddComponent<DialogWindowController>();
		dialog.text = TmpLabel("DialogText", go.transform, "");
		dialog.button1 = Button("Button1", go.transform, dialog, "OnBtn1Click");
		dialog.button2 = Button("Button2", go.transform, dialog, "OnBtn2Click");
		dialog.button3 = Button("Button3", go.transform, dialog, "OnBtn3Click");
		dialog.button1.AddComponent<TextMeshProUGUI>();
		dialog.button2.AddComponent<TextMeshProUGUI>();
		dialog.button3.AddComponent<TextMeshProUGUI>();
		return go;
	}
}
