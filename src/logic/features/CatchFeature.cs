/*
 * Lets a catcher entity intercept moving workers of a configured role while they are away from
 * base. On bind, a per-frame listener is registered and also stored in the catcher's blackboard so
 * unbind can remove it. On each frame the listener scans the out-of-base workers and picks the
 * first moving one within catchRadius of the catcher's blocker dot. That worker is recorded on the
 * catcher's blackboard, stripped of its work, queue registration, brain and feature, and sent to
 * the catcher's people dot. The listener then removes itself and runs the feature's actions for
 * the catcher.
 */
using UnityEngine;
using ni.logic;
using ni.events;
using ni.utils;
using ni.utils.str;
using ni.game;
using ni.game.based;
using ni.game.spots;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.ai.b3;

namespace hermes.logic.features
{
    public class CatchFeature : FeatureBase
    {
        private static readonly Str str_sequenceName = Str.create("sequenceName");
        private static readonly Str str_peopleDot = Str.create("people.dot");

        private Str myWorkerRole;
        /// <summary>
        /// Blackboard key derived from the role; for example, role "worker" gives
        /// "worker_stopWorkerListener", so catchers for different roles use different keys.
        /// </summary>
        private Str myListenerKey;
        private const float catchRadius = 0.2f;

        public override void loadFromJson(ni.serialization.JsonSerializer json)
        {
            base.loadFromJson(json);
            myWorkerRole = json.getStr("role", SystemStrings.str_worker);
            myListenerKey = Str.create(myWorkerRole.String + "_stopWorkerListener");
        }
        public override void bind(Entity entity)
        {
            base.bind(entity);
            var frameListener = createCatchFrameListener(this, entity, myWorkerRole);
            if (frameListener != null)
            {
                Hermes.frameListeners.add(frameListener);
                var component = entity.getComponent<BlackboardComponent>(BlackboardComponent.ID);
                component.data.set(myListenerKey, frameListener);
            }
        }

        public override void unbind(Entity entity)
        {
            base.unbind(entity);
            var component = entity.getComponent<BlackboardComponent>(BlackboardComponent.ID);
            var frameListener = (OnEventFrameListener)component.data.get(myListenerKey);
            // Removal is skipped when the stored listener is null.
            if (frameListener != null)
            {
                Hermes.frameListeners.remove(frameListener);
            }
        }

        private static OnEventFrameListener createCatchFrameListener(FeatureBase feature, Entity catcher, Str workerRole)
        {
            var entityBlackboardComponent = catcher.getComponent<BlackboardComponent>(BlackboardComponent.ID);

            // Declared before it is assigned so the lambda can capture the variable and remove
            // itself from the frame listeners.
            OnEventFrameListener frameListener = null;

            frameListener = new OnEventFrameListener((elapsed) =>
            {
                var victims = UnitWorkQueue.getWorkersOutOfBaseSet(workerRole);

                if (victims.Count == 0)
                    return;

                var victimsEnumerator = victims.GetEnumerator();

                while (victimsEnumerator.MoveNext())
                {
                    var victim = victimsEnumerator.Current;
                    var pathComponent = victim.getComponent<PathComponent>(PathComponent.ID);
                    // Only workers that are currently moving are tested; a standing worker is
                    // ignored even when it is in range.
                    if (pathComponent.isMoving && canBeCaught(catcher, victim))
                    {
                        entityBlackboardComponent.data.set(SystemStrings.str_worker, victim);
                        stopWorker(victim);
                        sendIgnoringSpots(victim, catcher, str_peopleDot);
                        // Removing the listener from inside its own callback ends the scanning, so
                        // at most one worker is caught per bind. The return exits before the
                        // enumerator is advanced again.
                        Hermes.frameListeners.remove(frameListener);
                        frameListener = null;
                        feature.doActions(catcher);
                        return;
                    }
                }
            });

            return frameListener;
        }

        /// <summary>
        /// A worker flagged as returned to base is never caught. Otherwise the test is the
        /// straight-line distance from the catcher's blocker dot to the worker's 2D position, which
        /// must be strictly below 0.2. For example, an offset of (0.12, 0.15) gives about 0.19 and
        /// is caught.
        /// </summary>
        private static bool canBeCaught(Entity catcher, Entity victim)
        {
            var entityBlackboardComponent = victim.getComponent<BlackboardComponent>(BlackboardComponent.ID);
            var returnedToBase = entityBlackboardComponent.data.getBool(SystemStrings.str_returnedToBase);

            if (returnedToBase)
                return false;

            var transformComponent = victim.getComponent<TransformComponent>(TransformComponent.ID);
			return ((Vector2) DotComponent.getDotPosition(catcher, SystemStrings.str_blocker) - transformComponent.getPosition2D()).magnitude < catchRadius;
        }

        /// <summary>
        /// Cancels unfinished work on the worker's current item and halts its movement. It then
        /// unregisters the worker from the queue under its feature's role, swaps its brain for the
        /// empty tree, and unbinds its feature, so the worker's own logic stops driving it.
        /// </summary>
        private static void stopWorker(Entity worker)
        {
            var workComponent = worker.getComponent<WorkComponent>(WorkComponent.ID);
            if (workComponent.currentWork != null && workComponent.isWorkFinished == false)
            {
                UnitWorkQueue.tryCancelWorkOnItem(workComponent.currentWork.myEntity);
            }
            
            var pathComponent = worker.getComponent<PathComponent>(PathComponent.ID);
            pathComponent.isMoving = false;

            UnitWorkQueue.unRegisterWorker(worker.getComponent<FeatureComponent>(FeatureComponent.ID).feature.getRole(), worker);

            var brainComponent = worker.getComponent<AIComponent>(AIComponent.ID);
            brainComponent.blackboard.setRootTask(AIEngine.getBTree(SystemStrings.str_emptyBrain));

            var featureComponent = worker.getComponent<FeatureComponent>(FeatureComponent.ID);
            if (featureComponent != null && featureComponent.feature != null)
            {
                featureComponent.feature.unbind(worker);
            }
        }

        /// <summary>
        /// Builds a single-point path to a dot on the target. The waypoint's z is the target's
        /// sorting order plus the dot's z, so sorting 100 with dot z 2 gives 102. When the named
        /// dot is not found, the offset stays 0.
        /// </summary>
        private static void sendIgnoringSpots(Entity character, Entity target, Str dotName, Dot dot = null)
        {
            Vector3 vPos;
            int dotPos = 0;
            if (dot != null)
            {
                vPos = DotComponent.getDotWorldPosition(target, dot, null);
                dotPos = (int) dot.myPosition.z;
            }
            else
            {
                vPos = DotComponent.getDotPosition(target, dotName);

                var match = DotComponent.findDot(target, dotName);

                if (match != null)
                {
                    dotPos = (int) match.myPosition.z;
                }
            }

            var pathComponent = character.getComponent<PathComponent>(PathComponent.ID);
            // Falls back to looking the path component up by its registered type when the lookup
            // by ID returns null.
            if (pathComponent == null)
            {
                pathComponent = character.getComponent<PathComponent>(Hermes.componentRegistry.getComponentType<PathComponent>());
            }
            var sorting = target.getComponent<TransformComponent>(TransformComponent.ID).getSortingOrder();
            pathComponent.clearPath();
            pathComponent.isMoving = true;
            pathComponent.path.Add(new Vector3(vPos.x, vPos.y, sorting + dotPos));

            var ai = character.getComponent<AIComponent>(AIComponent.ID);
            // A fresh blackboard rooted at the path-following tree takes over the character. The
            // delegate stored under actionsAtPlace sets idle, turns the character toward the
            // target, and saves the resulting sequence name.
            ai.blackboard = new Blackboard(character, null);
            ai.blackboard.setRootTask(AIEngine.getBTree(SystemStrings.str_pathFollowing));

            var bbox = character.getComponent<BlackboardComponent>(BlackboardComponent.ID);
            OnEventAction onPathEndAction = delegate
            {
                var position = target.getComponent<TransformComponent>(TransformComponent.ID).getPosition2D();
                var mesh = character.getComponent<MeshComponent>(MeshComponent.ID).getAnimator();
                mesh.setSequence(SystemStrings.str_idle1, ni.animation.mesh.SequenceSwitchType.Force);
                EntityUtils.rotateEntityToPoint(character, position);
                var animName = mesh.getCurrentSequenceName(true);
                character.getComponent<BlackboardComponent>(BlackboardComponent.ID).data.set(str_sequenceName, animName);
            };

            bbox.data.set(SystemStrings.str_actionsAtPlace, onPathEndAction);
            var animator = character.getComponent<MeshComponent>(MeshComponent.ID).getAnimator();

            // Sets run0 only when it is not already the current sequence.
            if (animator.getCurrentSequenceName(false) != SystemStrings.str_run0)
            {
                animator.setSequence(SystemStrings.str_run0, ni.animation.mesh.SequenceSwitchType.Normal);
            }
        }
    }
}
