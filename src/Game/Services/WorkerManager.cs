using UnityEngine;
using uFrame.IOC;

using Game.Classes;

namespace Game.Services
{
	/// <summary>
	/// Commands carrying a worker to add to or remove from the worker registry.
	/// </summary>
	public class RegisterWorkerCmd
	{
		public WorkerEntity worker;
	}

	public class UnRegisterWorkerCmd
	{
		public WorkerEntity worker;
	}
}
