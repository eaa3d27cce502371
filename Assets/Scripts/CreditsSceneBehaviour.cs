/*
 * Scrolls credits read from a text file upward in 3D and returns to the main menu when they end or
 * the back button is pressed. Start reads the lines, then builds one TextMesh per line under a
 * shared parent. Update moves that parent and watches the last line's visibility, and GoToMenu
 * uses a flag so the menu load is requested once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class CreditsSceneBehaviour : MonoBehaviour 
{
	public GUISkin creditSkin;
	public float creditSpeed = 2.5f;
	private List<string> m_Credits = new List<string>();

	private int m_HmarginFromScreen = 10;
	private int m_VmarginFromScreen = 10;
	private int m_backButtonTextureSize = 20;
	public Vector3 m_creditsStartPosition = new Vector3(5f,-18.81f,28.52f);
	public Vector3 m_creditsStartRotation = new Vector3(0f,22f,0f);
	public float m_verticalLimit = 130f;

	private GameObject m_CreditParentGroup;
	private bool b_goingtoMenu = false;
	private bool b_FinalLineHasEnteredScene = false;

	private GameObject m_LastCredit;
	bool b_creditsinitialized = false;

	void Start () 
	{
		// The square back button is an eighth of the screen height, so a 720 px screen gives 90
		// px.
		m_backButtonTextureSize = Screen.height / 8;
		ReadFile();
		CreateCreditMeshes();
	}

	private void CreateCreditMeshes()
	{
		m_CreditParentGroup  = new GameObject("CreditParentGroup");
		float fCreditVertSpace = 2f;
		int creditLineNumber = 0;

		foreach(string creditItem in m_Credits)
		{
			GameObject creditObjectMesh = new GameObject(creditItem);
			TextMesh creditTextMesh = creditObjectMesh.AddComponent<TextMesh>();
			creditTextMesh.font = Resources.Load("Fonts/Connie-Regular") as Font;
			creditObjectMesh.renderer.material = creditTextMesh.font.material;
			creditTextMesh.fontSize = 64;
			creditTextMesh.text = creditItem;
			creditObjectMesh.transform.localScale = Vector3.one * 0.2f;
			creditObjectMesh.transform.parent = m_CreditParentGroup.transform;
			// Integer division gives a rough centring, so an 11-character line gives 11/2=5, times
			// 0.5, for x = -2.5. Each line sits 2 units below the previous one.
			creditObjectMesh.transform.localPosition = new Vector3(-(creditItem.Length/2) * 0.5f, creditLineNumber * fCreditVertSpace, 0f);
			creditLineNumber--;
			// record the last credit line so we know when to load the menu scene
			if(Mathf.Abs(creditLineNumber) == m_Credits.Count)
			{
				// The counter is decremented first, so with 3 lines it reaches -3 on the third,
				// matching Count. An empty list leaves m_LastCredit null.
				m_LastCredit = creditObjectMesh;
			}
		}
		// rotate it so it is orientated towards the camera
		m_CreditParentGroup.transform.Rotate(m_creditsStartRotation);
		m_CreditParentGroup.transform.position = m_creditsStartPosition;
		b_creditsinitialized = true;
	}

	public void DisplayFloatingText(string Message)
	{
		GameManager.instance.GetComponent<FloatingTextManager>().CreateFloatingTextBox(this.gameObject, Message, 0.2f, Color.white);
	}
	
	void Update () 
	{
		// With no credits read, m_LastCredit is null and nothing scrolls or exits.
		if(b_creditsinitialized && m_CreditParentGroup != null && m_LastCredit != null && !b_goingtoMenu)
		{
			m_CreditParentGroup.transform.Translate(Vector3.up * Time.deltaTime * creditSpeed);
			// once the last credit has scrolled into view and out again, go to the menu
			if(!b_FinalLineHasEnteredScene)
			{
				// Lines start out of view, so the line must be seen once before the not-visible
				// check can trigger the exit.
				if(m_LastCredit.renderer.isVisible)
				{
					b_FinalLineHasEnteredScene = true;
				}
			}
			else
			{              
				if(!m_LastCredit.renderer.isVisible)
				{
					GoToMenu();
				}
			}
		}        
	}

	private void ReadFile()
	{
		m_Credits.Clear();
		// If reading fails, a warning is logged and the list stays empty.
		string CreditFilePath = Application.dataPath + "/StreamingAssets/Credits.txt";
		try 
		{
			StreamReader reader = new StreamReader(CreditFilePath);
			string readthis;
			while ((readthis = reader.ReadLine()) != null) 
			{
				m_Credits.Add(readthis);
			}
			reader.Close();
		}
		catch (Exception err) 
		{
			Debug.LogWarning("credits file Error: " + err.Message);
		}
	}

	private void GoToMenu()
	{
		if(b_goingtoMenu)
		{
			return;
		}
		GameManager.instance.MakeClickSound();
		Application.LoadLevel("WaywardMainMenu");
		b_goingtoMenu = true;
	}

	void OnGUI()
	{
		// Once the menu load starts, the button is no longer drawn.
		if(b_goingtoMenu)
		{
			return;
		}
		// back button
		if(GUI.Button(new Rect(m_HmarginFromScreen, m_VmarginFromScreen, m_backButtonTextureSize, m_backButtonTextureSize), string.Empty, creditSkin.button))
		{
			GoToMenu();
		}
	}
}
