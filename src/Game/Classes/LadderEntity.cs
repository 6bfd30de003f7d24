/*
 * A repairable ladder joins two path points. Once the path loads, it asks through a command for
 * the points announced for it and keeps them. When a mover arrives at one point with the other
 * point next, OnPathCompleted pauses the mover, skips that point and runs a coroutine to carry the
 * worker over. The coroutine plays ladder animations if the worker's active layer has them;
 * otherwise it waits and moves the worker across. isOnLadder is set and the worker's shadow hidden
 * for the duration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game.Services;
using uFrame.Kernel;
using UnityEngine;
namespace Game.Classes
{
	public class LadderEntity : ResourceRepairable
	{
		private PathPoint[] attachedPoints;

		public GameObject downGameObject;

		public GameObject upGameObject;

		public override void OnPathLoaded()
		{
			base.OnPathLoaded();
			RequestAnnouncedPointsCmd requestAnnouncedPointsCmd = new RequestAnnouncedPointsCmd
			{
				target = base.gameObject
			};
			this.Publish(requestAnnouncedPointsCmd);
			// result is read straight after Publish, so it holds whatever the handler set during
			// that call.
			this.attachedPoints = requestAnnouncedPointsCmd.result;
		}

		public PathPoint GetOppositePoint(PathPoint point)
		{
			PathPoint result;
			// Two attached points are assumed. Any point other than the first maps to the first.
			if (this.attachedPoints[0] == point)
			{
				result = this.attachedPoints[1];
			}
			else
			{
				result = this.attachedPoints[0];
			}
			return result;
		}

		public void OnPathCompleted(Hashtable data)
		{
			Mover mover = data["mover"] as Mover;
			PathPoint pathPoint = data["point"] as PathPoint;
			// The climb starts only when the mover's next point is the other end, so a route that
			// merely touches one end continues normally.
			if (mover.NextPointIs(this.GetOppositePoint(pathPoint)))
			{
				mover.TogglePause(true);
				mover.SkipPoint();
				base.StartCoroutine(this._MoveOnLadder(mover.GetComponent<WorkerEntity>(), this.GetOppositePoint(pathPoint)));
			}
		}

		private IEnumerator _MoveOnLadder(WorkerEntity worker, PathPoint point)
		{
			worker.isOnLadder = true;
			worker.miscShadow.enabled = false;

			// The layer of highest weight, the last one on a tie, as in GetSkinIndex: the
			// worker's current skin.
			int currentLayer = 0;
			float weight = float.MinValue;
			for (int n = 0; n < worker.mover.animator.layerCount; ++n)
			{
				if (weight <= worker.mover.animator.GetLayerWeight(n))
				{
					weight = worker.mover.animator.GetLayerWeight(n);
					currentLayer = n;
				}
			}

			// Both LadderUp and LadderDown must exist on the chosen layer; otherwise the timed
			// fallback below is used.
			if (worker.mover.animator.HasState(currentLayer, Animator.StringToHash("LadderUp")) && worker.mover.animator.HasState(currentLayer, Animator.StringToHash("LadderDown")))
			{
				// A have_bag value above 0.01 selects the variants with a bag.
				bool haveBag = worker.mover.animator.GetFloat("have_bag") > 0.01f;

				Vector3 direction = point.transform.position - worker.GetPosition();
				direction.Normalize();
				// A positive dot product means the far end is higher, so the worker climbs up.
				// Example: direction (0.6, 0.8, 0) gives 0.8, which selects up.
				float dot = Vector3.Dot(direction, Vector3.up);

				// With a mirrored ladder, a negative x scale, the unflipped clips play; the normal
				// ladder uses the Flip clips.
				if (base.transform.localScale.x < 0)
				{
					if (dot > 0)
					{
						if (haveBag) { worker.mover.animator.CrossFade("LadderBagUp", 0, currentLayer); }
						else { worker.mover.animator.CrossFade("LadderUp", 0, currentLayer); }
					}
					else
					{
						if (haveBag) { worker.mover.animator.CrossFade("LadderBagDown", 0, currentLayer); }
						else { worker.mover.animator.CrossFade("LadderDown", 0, currentLayer); }
					}
				}
				else
				{
					if (dot > 0)
					{
						if (haveBag) { worker.mover.animator.CrossFade("LadderBagUpFlip", 0, currentLayer); }
						else { worker.mover.animator.CrossFade("LadderUpFlip", 0, currentLayer); }
					}
					else
					{
						if (haveBag) { worker.mover.animator.CrossFade("LadderBagDownFlip", 0, currentLayer); }
						else { worker.mover.animator.CrossFade("LadderDownFlip", 0, currentLayer); }
					}
				}

				// The loop waits until the crossfade has entered a state tagged "ladder";
				// otherwise the previous state's normalizedTime could end the climb early.
				while (!worker.mover.animator.GetCurrentAnimatorStateInfo(currentLayer).IsTag("ladder")) { yield return new WaitForEndOfFrame(); }

				bool needStop = true;
				while (needStop)
				{
					if (worker.mover.animator.GetCurrentAnimatorStateInfo(currentLayer).normalizedTime >= 1.0f)
					{
						needStop = false;
						// The worker is placed on the up or down marker object, not on the path
						// point.
						worker.transform.position = dot > 0 ? this.upGameObject.transform.position : this.downGameObject.transform.position;
						// The sprite is hidden across the frame in which the position jumps and
						// the mover resumes, and shown again once Idle is set.
						worker.GetComponent<SpriteRenderer>().enabled = false;
						yield return new WaitForEndOfFrame();
						worker.mover.TogglePause(false);
						worker.mover.animator.CrossFade("Idle", 0, currentLayer);
						worker.GetComponent<SpriteRenderer>().enabled = true;
					}
					yield return new WaitForEndOfFrame();
				}
			}
			else
			{
				// Without ladder clips the worker waits 1.5 seconds and then snaps to the far path
				// point.
				yield return new WaitForSeconds(1.5f);

				worker.transform.position = point.transform.position;
				worker.mover.TogglePause(false);
			}
			// Both branches end here, so the shadow and isOnLadder are restored either way.
			worker.miscShadow.enabled = true;
			worker.isOnLadder = false;
		}
	}
}
