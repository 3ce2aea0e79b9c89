// Replacement for the InControl plug-in: a set of actions, updated once a frame, saved to and loaded from a string.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace InControl
{
	public abstract class PlayerActionSet
	{
		readonly List<PlayerAction> actions = new List<PlayerAction>();
		readonly List<PlayerOneAxisAction> axes = new List<PlayerOneAxisAction>();
		internal PlayerAction listening;
		public ReadOnlyCollection<PlayerAction> Actions => actions.AsReadOnly();
		public BindingSourceType LastInputType { get; private set; }
		public BindingListenOptions ListenOptions { get; set; } = new BindingListenOptions();

		protected PlayerActionSet()
		{
			InputManager.sets.Add(this);
		}

		public PlayerAction CreatePlayerAction(string name)
		{
			PlayerAction a = new PlayerAction(name, this);
			actions.Add(a);
			return a;
		}

		public PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negative, PlayerAction positive)
		{
			PlayerOneAxisAction a = new PlayerOneAxisAction(negative, positive);
			axes.Add(a);
			return a;
		}

		// An action's value is its strongest binding's; the last binding to start giving input sets LastInputType.
		internal void Update()
		{
			foreach (PlayerAction a in actions)
			{
				float v = 0;
				foreach (BindingSource b in a.bindings)
				{
					float bv = b.GetValue();
					if (bv != 0 && b.last == 0) LastInputType = b.BindingSourceType;
					b.last = bv;
					v = Math.Max(v, bv);
				}
				a.Set(v);
			}
			foreach (PlayerOneAxisAction x in axes) x.Set(x.positive.cur - x.negative.cur);
			listening?.Listen();
		}

		// One line per action: "Name=Kind:Member,Kind:Member".
		public string Save() => string.Concat(actions.Select(a => a.Name + "=" + string.Join(",", a.bindings.Select(b => b.Code)) + "\n"));

		/// <summary>
		/// Reads the text lines Save writes, where InControl's own Save and Load use a
		/// base64-encoded binary form; lines naming no action of this set are skipped.
		/// </summary>
		public void Load(string data)
		{
			foreach (string line in data.Split('\n', StringSplitOptions.RemoveEmptyEntries))
			{
				int i = line.IndexOf('=');
				PlayerAction a = actions.Find(x => x.Name == line.Substring(0, i));
				if (a == null) continue;
				a.ClearBindings();
				foreach (string code in line.Substring(i + 1).Split(',', StringSplitOptions.RemoveEmptyEntries)) a.AddBinding(BindingSource.Parse(code));
			}
		}
	}
}
