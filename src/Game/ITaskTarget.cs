using UnityEngine;
using Game.Classes;
using Game.Services;

namespace Game
{
	/// <summary>
	/// Something workers can be sent to: what it needs and gives, how many workers of which kind,
	/// and how long and with which sound they work on it.
	/// </summary>
	public interface ITaskTarget
	{
		GameObject GetGameObject();
		Vector3 GetPosition();
		Vector3 GetTaskMarkerPosition();
		WorkerEntity.eWorkerType GetWorkerType();
		int GetWorkerCount();
		Resource[] GetRequire();
		Resource[] GetProduce();
		bool IsWorkAvailable();
		void OnTaskStatus(Task.eTaskStatus status);
		void OnTaskProgress(float progress);
		float GetInteractCount();
		string GetInteractSoundKey();
		eSoundMode GetInteractSoundMode();
	}
}
