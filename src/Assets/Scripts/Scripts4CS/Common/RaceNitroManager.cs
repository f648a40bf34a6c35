/*
 * Keeps the local player's nitro store. Amounts added are capped at nitroMax and drained every
 * frame while nitro is released. After each change the amount is sorted into a stage: Inactvie
 * below 60, Max at nitroMax, Normal in between. Launch, end and stop calls go to the
 * PlayerController obtained from RaceScene and keep isRelease in step with it. Consume speed can
 * be scaled up by factors, and each factor is undone by dividing by the same amount.
 */
using UnityEngine;
using System;

[Serializable]
public class RaceNitroManager {

	public float	nitroMax	= 450;
	public float	nitroSpeed	= 0.3f;
	public float	nitroConsumeSpeed = 90.0f;
    public int loseNitro = 50;

    public float storageAmount;
    NitroStageType storageType;
    public bool isRelease;
	public int startNitroValue;
	public float nitroHpConsumeSpeed;
	public float nitroStartTime;
	public float oldNitroConsumeSpeed;

	public float nitroConsumeFactor = 1.0f;

    public bool IsAccumEnough
    {
        get { return storageType != NitroStageType.Inactvie; }
    }

    public bool IsAccumMax
    {
        get { return storageType == NitroStageType.Max; }
    }

    //if launch succeed, return true
	public bool LaunchNitro(){
		PlayerController plr = RaceScene.getInstance().GetYourPlayerController();
		// isRelease only turns on when the player controller reports that nitro actually started.
		bool r = plr.StartNitro();
        if (r)
        {
            isRelease = true;
        }
        return r;
	}

	public void EndNitro() {
		EndNitro(RaceScene.getInstance().GetYourPlayerController());
	}

	public void EndNitro(PlayerController plr) {
		plr.EndNitro();
		isRelease = false;
	}

    public void StopNitro(PlayerController plr = null)
    {
        // The stage is refreshed first so that IsAccumEnough and IsAccumMax reflect the storage
        // left when nitro stops.
        UpdateNitroStage();
        if (plr == null)
        {
            plr = RaceScene.getInstance().GetYourPlayerController();
        }
        plr.StopNitro();
        isRelease = false;
    }

	public bool AddNitroValue(float spliNum, PlayerController plr = null) {
		storageAmount += spliNum;		
		// Clamp to the cap: with nitroMax 450, adding 50 to 440 gives 450, and the stage becomes
		// Max.
		storageAmount = Mathf.Min(storageAmount, nitroMax);
		bool r = UpdateNitroStage();
		return r;
	}

    bool UpdateNitroStage()
    {
        if (storageAmount >= nitroMax)
        {
            storageType = NitroStageType.Max;
        }
        else if (storageAmount < 60)
        {
            storageType = NitroStageType.Inactvie;
        }
        else
        {
            storageType = NitroStageType.Normal;
        }
        // True whenever storage is at least 60, since both Normal and Max lie above that
        // threshold.
        return (storageType == NitroStageType.Normal || storageType == NitroStageType.Max);
    }

	public bool ConsumeNitro()
    {
		// The drain is scaled by frame time: at 90 per second, a 0.02 s frame removes 1.8.
		storageAmount -= Time.deltaTime * nitroConsumeSpeed;
        UpdateNitroStage();

		if (storageAmount <= 0) {
			storageAmount = 0;
			// Once the store is empty, a positive nitroHpConsumeSpeed keeps nitro running by
			// draining HP instead, and skill effect 2 is shown for as long as that lasts.
			if (nitroHpConsumeSpeed > 0)
            {
				RaceScene.getInstance().GetYourPlayerController().AddHp(- Time.deltaTime * nitroHpConsumeSpeed);
				RaceScene.getInstance().GetYourPlayerSkillController().DoSkillFXStart(2);
				return true;
			}
            return false;
		} else {
			RaceScene.getInstance().GetYourPlayerSkillController().DoSkillFXStop(2);
            return true;
		}		
	}

    public float GetNitroStorageRate() {
        // Percentage of capacity: 225 of 450 gives 50.
        return storageAmount / nitroMax * 100;
    }
	
	public void UpdateNitroConsumeSpeed(float value) {
		nitroConsumeSpeed = value;
	}

	public void AddNitroConsumeFactor(float value) {
		// Scaling is multiplicative, so removing the same value divides it back out: 90 × 1.2 =
		// 108, then 108 / 1.2 = 90.
		nitroConsumeFactor *= (1 + value);
		nitroConsumeSpeed *= (1 + value);
	}

	public void RemoveNitroConsumeFactor(float value) {
		nitroConsumeFactor = nitroConsumeFactor / (1 + value);
		nitroConsumeSpeed /= (1 + value);
	}

	public void ResetNitroConsumeSpeed() {
		// This overwrites any factor scaling on nitroConsumeSpeed but leaves nitroConsumeFactor
		// unchanged.
		nitroConsumeSpeed = oldNitroConsumeSpeed;
	}
}
