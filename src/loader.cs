/*
 * Runs scene transitions as a countdown state machine on one persistent object: End steps to Out
 * (fade to black), then Load (load the scene), then In (fade from black), then None. load starts a
 * transition. The new scene must then call staticInit, whose OnSceneCreated resumes the sequence
 * once that scene exists. Static events let scenes react before each fade and after the fade in.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class Loader : MonoBehaviour
{
	public enum StepIndex
	{
		None,
		In,
		Load,
		Out,
		End,
	}

	public enum StepMode
	{
		None,
		Fade,
	}

	private const float FADE_DURATION = 0.25f;
	
	public static Loader instance = null;
	
	public delegate void OnAfterInfunction();
	public static event OnAfterInfunction AfterIn;
	public delegate void OnBeforeInfunction();
	public static event OnBeforeInfunction BeforeIn;
	public delegate void OnBeforefunction();
	public static event OnBeforefunction BeforeOut;
	
	private float m_step_time;
	private float m_step_time_total;
	private StepIndex m_step_index;
	private StepMode m_step_mode;
	private GameObject m_step_object;
	private Color m_color;
	private Color FADE_COLOR = Color.black;
	
	private string m_level;
	 
	private void Awake()
	{
		instance = this;

		m_color = FADE_COLOR;
		m_step_mode = StepMode.Fade;
		// Starting at Load makes the first OnSceneCreated go straight to a fade in, with no scene
		// load.
		m_step_index = StepIndex.Load;
		
		DontDestroyOnLoad(transform.gameObject);
	}
	
	private void Start()
	{
	}
	
	public static void staticInit()
	{
		GameObject go = GameObject.Find("Loader");
		
		if (go == null)
		{
			go = new GameObject();
			go.name = "Loader";
			go.AddComponent<Loader>();
			ManagerAudio.init(go);
			go.AddComponent<ChartboostSDK.Chartboost>();
		}
		
		Loader loader = go.GetComponent<Loader>();
		loader.OnSceneCreated();
	}
	
	public static void staticLoad(string a_levelname)
	{
		GameObject go = GameObject.Find("Loader");
		Loader loader = go.GetComponent<Loader>();
		loader.load(a_levelname);
	}
	
	public void load(string a_levelname)
	{
		m_level = a_levelname;
		m_step_index = StepIndex.End;
		nextStep();
	}
	
	public void OnSceneCreated()
	{
		nextStep();
	}
	
	/// <summary>
	/// Only the fade steps are timed, and Load waits for OnSceneCreated. Out raises alpha from 0 to
	/// 1 and In lowers it; with 0.1 s left of 0.25, alpha is 0.6 in Out and 0.4 in In.
	/// </summary>
	private void Update()
	{
		if ((m_step_index != StepIndex.In) && (m_step_index != StepIndex.Out))
		{
			return;
		}
		
		m_step_time -= Time.deltaTime;
		if (m_step_time < 0)
		{
			m_step_time = 0;
		}
		
		if (m_step_object != null)
		{
			Image image = m_step_object.GetComponent<Image>();
			if (m_step_index == StepIndex.Out) {
				m_color.a = 1 - m_step_time/m_step_time_total;
			} else {
				m_color.a = m_step_time/m_step_time_total;
			}
			image.color = m_color;	
		}
		
		if (m_step_time == 0)
		{
			nextStep();
		}
	}
	
	private void nextStep()
	{
		if (m_step_index == StepIndex.None)
		{
			return;
		}
		// Decrementing walks End(4) down to None(0), so reordering the enum breaks the sequence.
		m_step_index -= 1;
		
		// The overlay is kept when entering Load, so the screen stays black through the scene
		// swap. As a canvas child, it is removed along with the old scene.
		if ((m_step_object != null) && (m_step_index != StepIndex.Load))
		{
			Destroy(m_step_object);
			m_step_object = null;
		}
		
		if (m_step_index > StepIndex.None)
		{
			switch (m_step_index)
			{
				case StepIndex.Load:
				    if ((m_level != null) && (m_level.Length > 0))
				    {
				    	System.GC.Collect();
						// Kills every tween so none keeps running against objects of the scene
						// being unloaded.
						DOTween.KillAll(false);
				    	Application.LoadLevel(m_level);
				    }
					break;
				case StepIndex.In:
				case StepIndex.Out:
					if (m_step_mode == StepMode.Fade)
					{
						m_step_time_total = FADE_DURATION;

						// Without an object named canvas no overlay is drawn, but the 0.25 s
						// timing still runs.
						GameObject go_canvas = GameObject.Find("canvas");
						if (go_canvas != null)
						{
							m_step_object = new GameObject();
							m_step_object.transform.SetParent(go_canvas.transform, false);
							
							m_step_object.AddComponent<RectTransform>();
							m_step_object.AddComponent<Image>();
							RectTransform rectTransform = m_step_object.GetComponent<RectTransform>();
							rectTransform.anchorMin = Vector2.zero;
							rectTransform.anchorMax = Vector2.one;
							rectTransform.offsetMin = Vector2.zero;
							rectTransform.offsetMax = Vector2.zero;

							Image image = m_step_object.GetComponent<Image>();

							// Set the fade color
							m_color = FADE_COLOR;

							if (m_step_index == StepIndex.Out)
							{
								m_color.a = 0.0f;
							}
							else 
							{
								m_color.a = 1.0f;
							}
							image.color = m_color;
						}
					}
					else
					{
						m_step_time_total = 0;
					}	
					break;
			}
			
			m_step_time = m_step_time_total;
		}
		
		if ((m_step_index == StepIndex.Out) && (BeforeOut != null))
		{
			BeforeOut();
		}

		if ((m_step_index == StepIndex.In) && (BeforeIn != null))
		{
			BeforeIn();
		}
		
		
		if ((m_step_index == StepIndex.None) && (AfterIn != null))
		{
			AfterIn();
		}
	}
}
