/*
 * Switches a character's face by moving the texture offset of the body mesh's second material,
 * picking the expression from an explicit request, a random draw or the race state. Every public
 * entry sets _rabbitId first, then goes through UpdateEmotionMat. _isActEmotion marks a face shown
 * with the emotion animation, so that state updates fall back to the default face only when no
 * such act is running.
 */
using UnityEngine;

public class PlayerEmotion : MonoBehaviour
{
	public SkinnedMeshRenderer meshRenderer;

	public GameObject extraMeshRenderer;

	public bool isFriend;

	private PlayerController _playerController;

	private Animator _animator;

	/// <summary>
	/// Last applied emotion; it starts at 0, so a first request for emotion 0 changes nothing.
	/// </summary>
	private int _curEmotion;

	private bool _isActEmotion;

	private PlayerState _curState;

	/// <summary>
	/// Drawn once in Awake from 1 to 5, because the int Random.Range excludes its maximum.
	/// </summary>
	private int _readyEmotion;

	private int _rabbitId;

	private int _defaultEmotionType;

	private void Awake()
	{
		_curEmotion = 0;
		_isActEmotion = false;
		if (isFriend)
		{
			// Friend copies use the int overload with rabbit id 0, which needs no
			// PlayerController; only the other branch looks up the controller and animator.
			ShowEmotion(7, 0);
		}
		else
		{
			Transform transform = base.transform.FindChild("PlayerModel");
			if (transform != null)
			{
				_animator = transform.GetComponent<Animator>();
			}
			_playerController = base.transform.GetComponent<PlayerController>();
		}
		_readyEmotion = Random.Range(1, 6);
	}

	public void SetDefaultEmotion(int emotionType)
	{
		_defaultEmotionType = emotionType;
	}

	public void ShowEmotion(int emotionType, bool isAct = true)
	{
		// Depends on the non-friend setup in Awake, since it reads _playerController and, when
		// acting, _animator.
		if (_playerController.playerState == PlayerState.NitroCore01 || meshRenderer == null)
		{
			return;
		}
		_rabbitId = _playerController.racePlayerInfo.rabbitBase.rabbitId;
		UpdateEmotionMat(emotionType);
		if (isAct)
		{
			_isActEmotion = true;
			_animator.SetTrigger(DalsarexConstant.ANIMATOR_PARAM_IS_EMOTION);
		}
	}

	public void ShowEmotion(int emotionType, int rabbitId)
	{
		if (!(meshRenderer == null))
		{
			_rabbitId = rabbitId;
			UpdateEmotionMat(emotionType);
		}
	}

	public void ShowDefaultEmotion()
	{
		if (!(meshRenderer == null) && _isActEmotion)
		{
			_isActEmotion = false;
			UpdateEmotionMat(_defaultEmotionType);
		}
	}

	public void ShowGuideEmotion(int rabbitId, int emotionId)
	{
		if (!(meshRenderer == null))
		{
			_rabbitId = rabbitId;
			UpdateEmotionMat(emotionId);
		}
	}

	public void ShowRandomEmotion(int rabbitId)
	{
		if (!(meshRenderer == null))
		{
			_rabbitId = rabbitId;
			// Draws 1 to 6; the int Random.Range excludes 7.
			int emotionType = Random.Range(1, 7);
			UpdateEmotionMat(emotionType);
		}
	}

	public void ShowEmotionWithState(PlayerState state)
	{
		if (meshRenderer == null)
		{
			return;
		}
		_rabbitId = _playerController.racePlayerInfo.rabbitBase.rabbitId;
		if (state == PlayerState.FinishRaceWin)
		{
			UpdateEmotionMat(5);
			_isActEmotion = false;
		}
		else if (state == PlayerState.FinishRaceLose || state == PlayerState.ShowDead)
		{
			// In GVG races a loss or death shows emotion 5, the same face as a win, instead of 7.
			if (RaceManager.getInstance().raceInfo.raceType != RaceType.GVG)
			{
				UpdateEmotionMat(7);
				_isActEmotion = false;
			}
			else
			{
				UpdateEmotionMat(5);
				_isActEmotion = false;
			}
		}
		else if (state == PlayerState.ObstacleStay)
		{
			UpdateEmotionMat(6);
			_isActEmotion = false;
		}
		else if (state == PlayerState.ReadyMove || state == PlayerState.ReadyShow)
		{
			UpdateEmotionMat(_readyEmotion);
			_isActEmotion = false;
		}
		else if (!_isActEmotion)
		{
			// Any other state restores the default face only while no acted emotion is playing;
			// ShowDefaultEmotion ends such an act.
			UpdateEmotionMat(_defaultEmotionType);
		}
	}

	private void UpdateEmotionMat(int emotionType)
	{
		// Skips a repeated emotion and a mesh with a single material, since the face lives in
		// materials[1].
		if (_curEmotion == emotionType || meshRenderer.materials.Length == 1)
		{
			return;
		}
		// For rabbit ids 11 and 14 the extra mesh is shown first and hidden again below for some
		// emotions: 1, 3 and 6 for id 11, and 4 and 6 for id 14.
		if (_rabbitId == 14 || _rabbitId == 11)
		{
			extraMeshRenderer.SetActive(true);
		}
		_curEmotion = emotionType;
		// Emotion n uses x = (n % 4) * 0.25 and y = (n / 4) * 0.5, so emotion 6 gives (0.5, 0.5).
		if (emotionType == 0)
		{
			meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0f, 0f));
		}
		else if (emotionType == 1)
		{
			if (_rabbitId == 11)
			{
				extraMeshRenderer.SetActive(false);
			}
			meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.25f, 0f));
		}
		else if (emotionType == 2)
		{
			meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.5f, 0f));
		}
		else if (emotionType == 3)
		{
			if (_rabbitId == 11)
			{
				extraMeshRenderer.SetActive(false);
			}
			meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.75f, 0f));
		}
		else if (emotionType == 4)
		{
			if (_rabbitId == 14)
			{
				extraMeshRenderer.SetActive(false);
			}
			meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0f, 0.5f));
		}
		else if (emotionType == 5)
		{
			meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.25f, 0.5f));
		}
		else if (emotionType == 6)
		{
			if (_rabbitId == 11 || _rabbitId == 14)
			{
				extraMeshRenderer.SetActive(false);
			}
			meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.5f, 0.5f));
		}
		else if (emotionType == 7)
		{
			meshRenderer.materials[1].SetTextureOffset("_MainTex", new Vector2(0.75f, 0.5f));
		}
	}
}
