/*
 * Gives feedback when input lands on a disabled object. If a target is assigned, it punches the
 * target's highlight and scale, and it shows a helper arrow at most once every two seconds. It
 * then always publishes a hint command built from this object's IHintable, its translated hintText
 * and its ITaskTarget worker type. OnUpdate counts the arrow cooldown down.
 */
using UnityEngine;

namespace Game.Components
{
	public class DisableNotification : BaseComponent {

		public GameObject target;
		public string hintText;

		public float arrowTimeout = 0f;
		
		public void OnInputDownDisabled()
		{
			if (target != null) {
				target.SendMessage("PunchHighlight", SendMessageOptions.DontRequireReceiver);
				iTween.PunchScale(target, iTween.Hash("amount", Vector3.one * 0.1f));
				// arrowTimeout is a cooldown: showing an arrow sets it to 2 seconds and OnUpdate
				// drains it by deltaTime, so repeated clicks inside that window only punch the
				// target.
				if(arrowTimeout <= 0)
				{
					uFrame.Kernel.uFrameKernel.Container.Resolve<Services.HelperService>().ShowArrow(target.GetComponent<Interfaces.IHintable>());
					arrowTimeout = 2f;
				}
			}

			var cmd = new Services.ShowHintCmd();
			cmd.target = GetComponent<Interfaces.IHintable>();
			cmd.overrideHeader = TR._(hintText);
			// This object needs an ITaskTarget component; the worker type is read from it on every
			// call.
			cmd.workerType = GetComponent<ITaskTarget>().GetWorkerType();
			cmd.showRequire = false;
			cmd.showDescription = false;
			cmd.showProduce = false;
			cmd.click = true;
			cmd.showWillProduce = false;
			cmd.headerColor = new Color(0.7372549f, 0.043137256f, 0.043137256f);
			Publish(cmd);
		}

		public override void OnUpdate()
		{
			base.OnUpdate ();
			if( arrowTimeout > 0)
			{
				arrowTimeout -= Time.deltaTime;
			}
		}
	}
}
