// Stand-in for the SessionM SDK (com.ea.mg.sessionm; IAchievementData is global): the session starts a frame
// after the callback is set, and the user info says the player is eligible; logged actions are recorded in
// SessionM.loggedActions; a presented activity is shown, then dismissed the next frame (the portal claims the
// achievements: the user info changes); a test raises achievements.
using System.Collections.Generic;
using UnityEngine;

public interface IAchievementData
{
	string GetName();
	bool IsCustom();
}

namespace com.ea.mg.sessionm
{
	public enum SessionState
	{
		SessionStopped,
		SessionStarted
	}

	public enum ActivityType
	{
		Portal,
		Banner
	}

	public enum UserAction
	{
		AchievementEngaged
	}

	public interface ISessionM
	{
		SessionState GetSessionState();
	}

	public interface ISessionMCallback
	{
		void NotifySessionStateChanged(ISessionM sessionM, SessionState state);
		void NotifyActivityPresented(ISessionM sessionM, ActivityType type);
		void NotifyActivityDismissed(ISessionM sessionM, ActivityType type);
		void NotifyUnclaimedAchievementDataUpdated(ISessionM sessionM, IAchievementData achievementData);
		void NotifyUserInfoChanged(ISessionM sessionM, IDictionary<string, object> info);
	}

	public class SessionM : ISessionM
	{
		class Achievement : IAchievementData
		{
			public string name;
			public bool custom;
			public string GetName() { return name; }
			public bool IsCustom() { return custom; }
		}

		static SessionM instance;
		public static readonly List<string> loggedActions = new List<string>();

		ISessionMCallback callback;
		SessionState state = SessionState.SessionStopped;
		ActivityType? presented;
		bool optedOut;
		int unclaimed;

		public static SessionM GetInstance()
		{
			return instance ?? (instance = new SessionM());
		}

		// Test hook: the player earned an achievement.
		public void TestEarnAchievement(string name, bool custom)
		{
			if (optedOut) return;
			unclaimed++;
			Achievement a = new Achievement { name = name, custom = custom };
			Host.Later(() => { if (callback != null) callback.NotifyUnclaimedAchievementDataUpdated(this, a); });
		}

		public void SetCallback(ISessionMCallback callback)
		{
			this.callback = callback;
			if (state == SessionState.SessionStopped) Host.Later(() =>
			{
				state = SessionState.SessionStarted;
				if (this.callback == null) return;
				this.callback.NotifySessionStateChanged(this, state);
				this.callback.NotifyUserInfoChanged(this, new Dictionary<string, object> { { "eligible", true } });
			});
		}

		public SessionState GetSessionState()
		{
			return state;
		}

		public bool IsActivityAvailable(ActivityType type)
		{
			return state == SessionState.SessionStarted && !optedOut;
		}

		public bool IsActivityPresented()
		{
			return presented.HasValue;
		}

		public void SetUserOptOutStatus(bool status)
		{
			optedOut = status;
		}

		public int GetUnclaimedAchievementCount()
		{
			return unclaimed;
		}

		public void LogAction(string action)
		{
			if (state == SessionState.SessionStarted) loggedActions.Add(action);
		}

		public void PresentActivity(ActivityType type)
		{
			presented = type;
			Host.Later(() =>
			{
				if (callback != null) callback.NotifyActivityPresented(this, type);
				Host.Later(() =>
				{
					presented = null;
					if (callback != null) callback.NotifyActivityDismissed(this, type);
					if (type != ActivityType.Portal || unclaimed == 0) return;
					unclaimed = 0;
					if (callback != null) callback.NotifyUserInfoChanged(this, new Dictionary<string, object> { { "unclaimedAchievementCount", 0 } });
				});
			});
		}
	}
}
