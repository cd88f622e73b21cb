/*
 * A modal that shows body text and plays "Show" and "Close" animator states. The close clip gets
 * an animation event at its end that destroys the modal's GameObject. The configuration is checked
 * in the editor, and a modal missing its body text or animator deactivates itself on Awake.
 */
using Gravitons.UI.Modal;
using TMPro;
using Unity.Collections;
using UnityEngine;

public class LoadingModal : Modal
{
	#region Inspector Variables

	[Tooltip("Modal body")]
	[SerializeField] protected TMP_Text m_Body;

	[Header("Animation")]
	[Tooltip("Transition animation")]
	[SerializeField] protected Animator m_Animator;
	[SerializeField] protected AnimationClip m_Clip_Show;
	[SerializeField] protected AnimationClip m_Clip_Close;

	[Header("Validation")]
	[SerializeField, ReadOnly] private bool isFailedConfig;

	#endregion

	#region Variables

	private readonly int m_Animator_Show    = Animator.StringToHash("Show");
	private readonly int m_Animator_Close   = Animator.StringToHash("Close");

	#endregion

	#region Unity Functions

	public void Awake()
	{
		if (isFailedConfig)
		{
			Debug.LogError("Missing references.");
			gameObject.SetActive(false);
			enabled = false;

			return;
		}

		//----- Add event when animation close complete -----//
		m_Clip_Close.AddEvent(new AnimationEvent { functionName = nameof(FinishAnimationClose), time = m_Clip_Close.length });
	}

	private void OnValidate()
	{
		isFailedConfig = m_Body == null || m_Animator == null;
	}

	/// <summary>
	/// The content must be a LoadingModalContent; any other type throws at the cast after the show
	/// animation has already started.
	/// </summary>
	public override void Show(ModalContentBase modalContent, params ModalButton[] modalButton)
	{
		//----- Play animation -----//
		m_Animator.Play(m_Animator_Show);

		//----- Update the contents of the modal -----//
		var content = (LoadingModalContent)modalContent;
		m_Body.text = content.Body;
	}

	public override void Close()
	{
		m_Animator.Play(m_Animator_Close);
	}

	#endregion

	#region Private & Protected Functions

	public void FinishAnimationClose()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Unlike Show, this tolerates a missing body text and then does nothing.
	/// </summary>
	public void UpdateBody(string text)
	{
		if (m_Body != null)
		{
			m_Body.text = text;
		}
	}

	#endregion
}
