/*
 * As an action, it only signals completion. It also keeps a static pool of particle objects:
 * getFromPool pops a pooled object or builds a new one, and pushToPool returns an object for
 * reuse. Each new object gets the work0 texture from faithingods, starts stopped, and is set up as
 * a looping world-space box emitter before being added through Hermes.addObject.
 */
using ni.logic;
using ni.serialization;
using ni.utils.str;
using ni.events;
using ni.game;
using ni.game.logic;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.utils.tween;
using ni.utils.math; 
using System.Collections.Generic;
using UnityEngine;

namespace hermes.logic.actions
{
    public class CreateFaithInGodsEffectAction : ActionBase
    {
		// Static
		static Stack<ParticlesObject> myParticlesObjectPool = new Stack<ParticlesObject>();
        static List<ParticlesObject> myActiveParticlesObjects = new List<ParticlesObject>();

        static IListenerHolder levelUnloadListener;
        static IListenerHolder pauseGameplayListener;

        static List<AbstractTween> myParticlesTweens = new List<AbstractTween>();

		// Core
		public override ActionBase createInstance()
        {
            return new CreateFaithInGodsEffectAction();
        }

        public override void process(FeatureBase feature, Entity entity, OnEventAction complete)
        {
			base.process(feature, entity, complete);
            complete();
        }

		// Factory
		public ParticlesObject getFromPool()
        {
            // An empty pool creates a fresh object, so the total number of objects is not capped
            // here.
            if (myParticlesObjectPool.Count == 0)
            {
                return createParticlesObject();
            }
            return myParticlesObjectPool.Pop();
        }

        public static void pushToPool(ParticlesObject particlesObject)
        {
            myParticlesObjectPool.Push(particlesObject);
        }

        public ParticlesObject createParticlesObject()
        {
            ParticlesObject l_particlesObject = BaseObject.createObject<ParticlesObject>(null, true);
            l_particlesObject.transform.localScale = new Vector3(0.8f, 0.8f, 1);

            l_particlesObject.setTextureFromMA(Str.create("faithingods"), Str.create("work0"), 0, 5, 10);

			// The object is stopped right after texturing, so it emits nothing until a caller
			// starts it.
			l_particlesObject.stop();

			var main = l_particlesObject.ParticleSystem.main;
			main.duration = 1f;
			main.loop = true;
			main.startLifetime = 0.1f;
			main.startSpeed = -1;
			main.startSize = 0.2f;
			main.gravityModifier = 8f;
			main.simulationSpace = ParticleSystemSimulationSpace.World;
			main.simulationSpeed = 0.15f;
			main.useUnscaledTime = false;
			main.scalingMode = ParticleSystemScalingMode.Hierarchy;
			main.maxParticles = 300;

			var emission = l_particlesObject.ParticleSystem.emission;
            emission.enabled = true;
			// Particles are emitted per distance moved, 30 per unit. Because the simulation runs
			// in world space, emitted particles stay behind as the object moves.
			emission.rateOverDistance = 30f;

			var shape = l_particlesObject.ParticleSystem.shape;
            shape.enabled = true;
            shape.shapeType = ParticleSystemShapeType.Box;
            shape.scale = new Vector3(2.02f, 0.9f, 1);
            shape.randomDirectionAmount = 1;

			var inherit = l_particlesObject.ParticleSystem.inheritVelocity;
			inherit.enabled = true;
			inherit.mode = ParticleSystemInheritVelocityMode.Initial;
			inherit.curveMultiplier = 1.3f;

			var sizeOverLifetime = l_particlesObject.ParticleSystem.sizeOverLifetime;
			sizeOverLifetime.enabled = true;
			sizeOverLifetime.size = new ParticleSystem.MinMaxCurve(0.0f, 3);

			var rotationOverLifetime = l_particlesObject.ParticleSystem.rotationOverLifetime;
			rotationOverLifetime.enabled = true;
			rotationOverLifetime.separateAxes = true;
			rotationOverLifetime.zMultiplier = 1f;
			rotationOverLifetime.z = 17.453293f;

			Hermes.addObject(l_particlesObject);
			return l_particlesObject;
		}
    }
}
