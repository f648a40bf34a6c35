/*
 * Snapshots a racer so it can be rebuilt later. Init copies the live player's config ids, waypoint
 * indices, skill id and level pairs, position and scale into private fields, and keeps references
 * to the shared RaceInfo and the RacePlayerInfo. InitRacePlayerInfo then resolves those ids
 * through ConfigDataModel, recreates the skill objects and writes the stored transform back into
 * the player info.
 */
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class SerializeRaceInfo {
	public RaceInfo raceInfo;
	public RacePlayerInfo racePlayerInfo;

	// 外面不用读写
	private int rabbitId;
	private int avatarId;
	private int nitroEquipmentId;
	private float posX, posY, posZ;
	private float rotationX, rotationY, rotationZ;
	private float scaleX, scaleY, scaleZ;

	private int currentWaypointIndex;
	private int currentKeyWaypointIndex;
	private List<int> skillIdList = new List<int>();
	private List<int> skillLevelList = new List<int>();

	public SerializeRaceInfo () {
	}

	public void Init (PlayerController playerController) {
		raceInfo = SingletonBase<RaceManager>.getInstance().raceInfo;
		racePlayerInfo = playerController.racePlayerInfo;
		rabbitId = racePlayerInfo.rabbitBase.rabbitId;
		avatarId = racePlayerInfo.rabbitAvatar.avatId;
		nitroEquipmentId = racePlayerInfo.nitroEquipment.coreId;

		currentWaypointIndex = playerController.GetCurrentWaypointIndex();
		currentKeyWaypointIndex = playerController.GetCurrentKeyWaypointIndex();

		// Ids and levels go into two parallel lists at the same index; Init appends without
		// clearing, so a second call doubles the entries.
		for (int i = 0; i < racePlayerInfo.skillInfoList.Count; i++) {
			RacePlayerSkillInfo racePlayerSkillInfo = racePlayerInfo.skillInfoList[i];

			skillIdList.Add(racePlayerSkillInfo.skillId);
			skillLevelList.Add(racePlayerSkillInfo.skillLevel);
		}
		posX = playerController.transform.position.x;
		posY = playerController.transform.position.y;
		posZ = playerController.transform.position.z;
		scaleX = playerController.transform.localScale.x;
		scaleY = playerController.transform.localScale.y;
		scaleZ = playerController.transform.localScale.z;
	}

	public void InitRacePlayerInfo () {
		racePlayerInfo.rabbitBase = SingletonBase<ConfigDataModel>.getInstance().GetRabbitBase(rabbitId);
		racePlayerInfo.rabbitAvatar = SingletonBase<ConfigDataModel>.getInstance().GetRabbitAvAtId(avatarId);
		racePlayerInfo.nitroEquipment = SingletonBase<ConfigDataModel>.getInstance().GetCoreBaseInfo(nitroEquipmentId);

		// Each pair rebuilds a RacePlayerSkillInfo, which reloads its config; results are appended
		// to whatever skillInfoList already holds.
		for (int i = 0; i < skillIdList.Count; i++) {
			int skillId = skillIdList[i];
			int skillLevel = skillLevelList[i];
			RacePlayerSkillInfo racePlayerSkillInfo = new RacePlayerSkillInfo(skillId, skillLevel);
			racePlayerInfo.skillInfoList.Add(racePlayerSkillInfo);
		}

		// Init4Serialize runs only after the config objects and skills are restored, and the
		// initial transform is set last.
		racePlayerInfo.Init4Serialize();
		racePlayerInfo.initPos = GetTransformPos();
		racePlayerInfo.initScale = GetTransformScale();
	}

	private Vector3 GetTransformPos () {
		return new Vector3(posX, posY, posZ);
	}

	private Vector3 GetTransformScale () {
		return new Vector3(scaleX, scaleY, scaleZ);
	}

	public int GetCurrentWaypointIndex () {
		return currentWaypointIndex;
	}

	public int GetCurrentKeyWaypointIndex () {
		return currentKeyWaypointIndex;
	}

	public void SetCurrentWaypointIndex (int currentWaypointIndex) {
		this.currentWaypointIndex = currentWaypointIndex;
	}

	public void SetCurrentKeyWaypointIndex (int currentKeyWaypointIndex) {
		this.currentKeyWaypointIndex = currentKeyWaypointIndex;
	}
}
