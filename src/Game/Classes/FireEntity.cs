/*
 * A repairable fire starts work on click only when no object is tagged "Well" or that well's level
 * is above zero. Otherwise it pulses the well's highlight and scale and publishes a red hint
 * saying a well is required, in place of the work.
 */
using UnityEngine;
namespace Game.Classes
{
	public class FireEntity : ResourceRepairable
	{
		public override void OnInputDown()
		{
			if (base.IsWorkAvailable())
			{
				GameObject well = GameObject.FindGameObjectWithTag("Well");
				// The null check short-circuits, so with no well in the scene the click goes
				// straight to the base repair handling.
				if (well == null || well.GetComponent<ResourceRepairable>().level > 0)
				{
					base.OnInputDown();
				}
				else
				{
					if (well != null)
					{
						well.SendMessage("PunchHighlight", SendMessageOptions.DontRequireReceiver);
						iTween.PunchScale(well, iTween.Hash("amount", Vector3.one * 0.1f));
					}
					Game.Services.ShowHintCmd showHintCmd = new Game.Services.ShowHintCmd();
					showHintCmd.target = base.GetComponent<Game.Interfaces.IHintable>();
					showHintCmd.overrideHeader = TR._("hint.default.requirewell");
					showHintCmd.workerType = base.GetComponent<ITaskTarget>().GetWorkerType();
					showHintCmd.showRequire = false;
					showHintCmd.showDescription = false;
					showHintCmd.showProduce = false;
					// The hint comes from a click, and the flags below hide every section except
					// the overridden header.
					showHintCmd.click = true;
					showHintCmd.showWillProduce = false;
					showHintCmd.headerColor = new Color(0.7372549f, 0.043137256f, 0.043137256f);
					this.Publish(showHintCmd);
				}
			}
		}
	}
}
