// Stand-in for Unity's Animator: parameters, states that triggers start, animation events and StateMachineBehaviours.
using System.Collections.Generic;

namespace UnityEngine
{
	// What the host tells an Animator of one of its clips, named after the trigger that starts it.
	public class AnimatorState
	{
		public string name;
		public float length;                    // 0: the state stays
		public float eventTime;
		public string eventName;                // a method of the object's behaviours, called at eventTime
		public StateMachineBehaviour behaviour;
		public GameObject turnsOn;
	}

	public struct AnimatorStateInfo
	{
	}

	public class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}

		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		public List<AnimatorState> states = new List<AnimatorState>();
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		List<string> triggers = new List<string>();
		AnimatorState current;
		float time;

		public void SetTrigger(string name)
		{
			if (!triggers.Contains(name))
				triggers.Add(name);
		}

		public void ResetTrigger(string name) => triggers.Remove(name);

		public void SetBool(string name, bool value) => parameters[name] = value;

		public void SetInteger(string name, int value) => parameters[name] = value;

		internal void Drop() => current = null;

		// With no state, the oldest pending trigger that has one starts it; time runs at deltaTime * speed.
		internal void Step()
		{
			if (current == null)
			{
				string trigger = triggers.Find(t => states.Exists(s => s.name == t));
				if (trigger == null)
					return;
				current = states.Find(s => s.name == trigger);
				triggers.Remove(trigger);
				time = 0;
				current.turnsOn?.SetActive(true);
				current.behaviour?.OnStateEnter(this, default, 0);
			}
			AnimatorState state = current;
			float before = time;
			time += Time.deltaTime * speed;
			if (state.eventName != null && before < state.eventTime && state.eventTime <= time)
				gameObject.Message(state.eventName);
			if (current == state && state.length > 0 && time >= state.length)
			{
				current = null;
				state.behaviour?.OnStateExit(this, default, 0);
			}
		}

		internal override Component Clone()
		{
			Animator a = (Animator)base.Clone();
			a.parameters = new Dictionary<string, object>(parameters);
			a.triggers = new List<string>(triggers);
			a.current = null;
			return a;
		}
	}

	// Plays for its duration from the moment its object is activated.
	public class ParticleSystem : Component
	{
		internal float duration = 1;
		internal float time;

		public bool isStopped => time >= duration;
	}
}
