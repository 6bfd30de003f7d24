/*
 * Moves a character through a FIFO queue of targets. MoveTo publishes a path request and queues
 * the returned walk points. Each OnUpdate steps toward the head target, faces the animator toward
 * it and, once it is reached, lets it run Complete and dequeues it. Footstep audio and the
 * animator's speed parameter follow whether an unpaused target exists; pausing freezes movement
 * but keeps the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using uFrame.Kernel;

using Game.Classes.Path;
using Game.Components;
using Game.Services;

namespace Game {

	public class Mover : BaseComponent {

		public Animator animator;
		public float speed = 2;	

		protected CharacterEntity character;
		protected AudioSource footstepSource;		
		protected bool isPaused = false;
		protected Queue<MoverTarget> targetQueue = new Queue<MoverTarget>();

		public override void Awake () {
			
			base.Awake ();
			animator = GetComponentInChildren<Animator>();
			character = GetComponentInChildren<CharacterEntity>();
			
			footstepSource = GetComponent<AudioSource>();
		}
		
		public void CompletePathPoint(PathPoint p)
		{
			character.SetMapLayer(p.sortingLayerId);
		}
		

		public override void OnUpdate () {

			// The head target is only peeked, so it stays current until it reports completion.
			if(IsHaveTarget() && !isPaused) {

				if(footstepSource != null) {
					if(!footstepSource.isPlaying) {
						footstepSource.Play();
					}
				}
				
				var target = targetQueue.Peek();

				SetOrientation(transform.position, target.GetPosition());
				Move(target);

				// Completion is checked after the move. Complete runs before Dequeue, so during it
				// GetNextPoint and NextPointIs refer to the point after the completed one.
				if(target.IsComplete(transform.position)) {
					
					target.Complete(this);
					targetQueue.Dequeue();

				}

			} else {

				if(footstepSource != null) {
					if(footstepSource.isPlaying) {
						footstepSource.Stop();
					}
				}
				

			}

			// Runs every frame, so the animator speed parameter drops to 0 as soon as the queue
			// empties or movement is paused.
			SetSpeed();

			UpdateAnimatorSpeed();

		}

		public virtual void SetSpeed()
		{

			if(IsHaveTarget() && !isPaused) {
				animator.SetFloat("speed", speed);
			} else {
				animator.SetFloat("speed", 0);
			}

		}

		public virtual void SetOrientation(Vector3 from, Vector3 to)
		{
			// Only x and y count; e.g. going from (0,0) to (3,4) sets h 0.6 and v 0.8. When from
			// equals to, Normalize leaves a zero vector.
			var desiredVelocity = (Vector2)(to - from);
			desiredVelocity.Normalize();
			animator.SetFloat("v_orientation", desiredVelocity.y);
			animator.SetFloat("h_orientation", desiredVelocity.x);
		}

		public virtual void Move(MoverTarget target)
		{
			// Steps on the XY plane by at most speed*deltaTime without overshooting; the Vector2
			// casts drop z, so the new position has z 0.
			transform.position = Vector3.MoveTowards(
				(Vector2)transform.position, 
				(Vector2)target.GetPosition(), 
				speed * Time.deltaTime
			);
		}

		public virtual void Push(MoverTarget target)
		{
			targetQueue.Enqueue(target);
		}

		public virtual void Push(MoverTarget[] targets)
		{

			for (int i = 0; i < targets.Length; i++) {
				Push(targets[i]);
			}

		}

		public virtual void Clear()
		{
			targetQueue.Clear();
		}

		public virtual bool IsHaveTarget()
		{
			return targetQueue.Count > 0;
		}

		public virtual bool IsMoving ()
		{
			return !IsPaused() && IsHaveTarget();
		}
		
		public virtual void LookAt(Vector3 target)
		{
			var desiredVelocity = (Vector2)(target - transform.position);
			desiredVelocity.Normalize();
			animator.SetFloat("v_orientation", desiredVelocity.y);
			animator.SetFloat("h_orientation", desiredVelocity.x);
		}
		
	
		public void UpdateSpeed()
		{
			speed = character.GetCurrentSpeed();
		}
		
		public void UpdateAnimatorSpeed()
		{
			animator.speed = character.GetAnimatorSpeed();
		}
		
		public virtual void MoveTo(GameObject target, int slotIdx = 0)
		{
            
			speed = character.GetCurrentSpeed();

            // The result is read right after Publish, so it must already be filled in when Publish
            // returns.
            var pathRequest = new PathAdvancedRequestEvent {from = this.gameObject, to = target, slot = slotIdx};
            Publish(pathRequest);

			// Points are appended after any already queued; for a fresh route, call Clear first.
			// An invalid result queues nothing.
			if(pathRequest.result.IsValid()) {
				for (int i = 0; i < pathRequest.result.walkPoints.Length; i++)
				{
                    Debug.DrawLine(transform.position, pathRequest.result.walkPoints[i], Color.black, 2f);
					// Each point keeps the whole path, so completing it can find the matching path
					// point and notify the objects linked to it.
					Push(new MoverTargetPathPosition(pathRequest.result.walkPoints[i], pathRequest.result));
				}
			}
		}

        public virtual void MoveTo(Vector3 targetVec3)
        {

            speed = character.GetCurrentSpeed();

            var pathRequest = new PathRequestEvent { from = transform.position, to = targetVec3 };
            Publish(pathRequest);

            if (pathRequest.result.IsValid())
            {
                for (int i = 0; i < pathRequest.result.walkPoints.Length; i++)
                {
                    // Plain position targets carry no path, so reaching them changes no map layer
                    // and sends no path events.
                    Push(new MoverTargetPosition(pathRequest.result.walkPoints[i]));
                }
            }
        }

		public virtual MoverTarget GetNextPoint()
		{

			// ToArray copies the queue in order: index 0 is the current target and index 1 the
			// next; fewer than two targets returns null.
			var targets = targetQueue.ToArray();

			if(targets.Length > 1) {
				return targets[1];
			}

			return null;
		}

		public virtual bool NextPointIs(PathPoint p)
		{

			var targets = targetQueue.ToArray();

			// Matches within 0.01 units on XY only.
			if(targets.Length > 1 && Vector2.Distance(targets[1].GetPosition(), p.transform.position) < 0.01f) {

				return true;
			}

			return false;
		}
		
		public virtual void TogglePause(bool paused)
		{
			isPaused = paused;
		}

		public virtual void SkipPoint()
		{
			// Drops the current target without running its Complete; Queue.Dequeue throws if the
			// queue is empty.
			targetQueue.Dequeue();
		}

		public virtual bool IsPaused()
		{
			return isPaused;
		}
		
	}

}
