/*
 * Plays a UFO item roll for a player. ShowUFOBig drops the UFO in and starts a coroutine that
 * cycles five cached icon textures every other frame. The coroutine then waits for SetBoxIdItemId
 * to supply a result. If the result arrives, the matching random item's icon is shown, each of its
 * buffs is queued on the player's buff controller, and the UFO leaves after a pause. If it does
 * not arrive, the UFO leaves at once.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class UFOBig : MonoBehaviour
{
    public Animator effectAnimator;
    public ParticleSystem effectIcon;    

    private int _boxId = 0;
    private int _itemId = 0;
    private Dictionary<string, Texture> _textureDict;
    private bool _isRolling = false;
    private int _rollingIndex;

    void Start()
    {
        _isRolling = false;
        _textureDict = new Dictionary<string, Texture>();
        for (int i = 1; i <= 5; i++)
        {
            string name = "ufo_item_0" + i;
            var iconTexture = GameAssetManager.getInstance().LoadPrefab("Obstacle/Textures/" + name) as Texture;
            _textureDict.Add(name, iconTexture);
        }
    }

    void Update()
    {
        // The icon changes on even frames only, which halves the cycling rate.
        if (_isRolling && Time.frameCount % 2 == 0)
        {
            string name = "ufo_item_0" + _rollingIndex;
            effectIcon.renderer.material.mainTexture = _textureDict[name];
            _rollingIndex += 1;
            // The index wraps so that it stays within the ufo_item_01 to ufo_item_05 keys loaded
            // in Start.
            if (_rollingIndex > 5)
            {
                _rollingIndex = 1;
            }
        }
    }

    public void ShowUFOBig(PlayerBuffController playerBuffController)
    {
        gameObject.SetActive(true);
        effectIcon.gameObject.SetActive(false);
        effectAnimator.gameObject.SetActive(false);
        // The ids are cleared here, so SetBoxIdItemId must be called after ShowUFOBig for its
        // result to count.
        _boxId = 0;
        _itemId = 0;
        // The UFO starts above its resting height and bounces down over one second, which the
        // coroutine's first one-second wait covers.
        transform.localPosition = new Vector3(0, 2.5f, 0);
        transform.DOLocalMove(new Vector3(0, 1.27f, 0), 1).SetEase(Ease.OutBounce);
        StartCoroutine(DoShowUFOBigResult(playerBuffController));
    }

    IEnumerator DoShowUFOBigResult(PlayerBuffController playerBuffController)
    {
        yield return new WaitForSeconds(1.0f);
        effectIcon.gameObject.SetActive(true);
        effectAnimator.gameObject.SetActive(true);
        effectAnimator.Play("feidieguangshan");
        _isRolling = true;
        _rollingIndex = 1;
        yield return new WaitForSeconds(1.0f);

        int i = 0;
        // Polls in 0.5 s steps and gives up after the fourth step, about 2 s, hiding the UFO
        // without the usual pause.
        while (_boxId == 0 || _itemId == 0)
        {
            yield return new WaitForSeconds(0.5f);
            i++;
            if (i >= 4)
            {
                StartCoroutine(DoHideUFOBig(false));
                break;
            }
        }

        if (_boxId != 0 && _itemId != 0)
        {
            _isRolling = false;
            DataRandomItem dataRandomItem = ConfigDataModel.getInstance().GetRandomItem(_boxId, _itemId);
            // This icon gets a different flash animation.
            if (dataRandomItem.icon == "ufo_item_05")
            {
                effectAnimator.Play("feidieguangshan2");
            }
            Texture iconTexture;
            // Icons outside the five preloaded ones are loaded from the same texture folder on
            // demand.
            if (_textureDict.ContainsKey(dataRandomItem.icon))
            {
                iconTexture = _textureDict[dataRandomItem.icon];
            }
            else
            {
                iconTexture = GameAssetManager.getInstance().LoadPrefab("Obstacle/Textures/" + dataRandomItem.icon) as Texture;
            }
            effectIcon.renderer.material.mainTexture = iconTexture;

            for (int j = 0, bfMax = dataRandomItem.buffIdList.Count; j < bfMax; j++)
            {
                playerBuffController.ConstructBuffTaskNode(dataRandomItem.buffIdList[j]);
            }

            StartCoroutine(DoHideUFOBig());
        }
        else
        {
            _isRolling = false;
            StartCoroutine(DoHideUFOBig(false));
        }
    }

    IEnumerator DoHideUFOBig(bool isWait = true)
    {
        // Passing false skips the two-second display pause, for cases where no result is shown.
        if (isWait)
        {
            yield return new WaitForSeconds(2.0f);
        } 
        effectIcon.gameObject.SetActive(false);
        effectAnimator.gameObject.SetActive(false);
        transform.DOLocalMove(new Vector3(0, 2.5f, 0), 1).SetEase(Ease.InBounce);
        yield return new WaitForSeconds(1.0f);
        gameObject.SetActive(false);
    }

    public void SetBoxIdItemId(int boxId, int itemId)
    {
        _boxId = boxId;
        _itemId = itemId;
    }
}
