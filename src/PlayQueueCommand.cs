/*
 * Queues service commands and runs them under a rate limit, dispatching at most one command every
 * 0.1 s. A coroutine started in Awake releases spent quota and then dispatches the head of the
 * queue to the abstract Q* method that a subclass implements. Commands run strictly in order, so a
 * costly command at the head holds back cheaper ones behind it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SA.Common.Animation;

	public abstract class PlayQueueCommand : MonoBehaviour
	{

	private const int MAX_QUOTES_PER_SEC = 5;
	private const float REUSE_QUOTE_AFTER = 1.2f; //After the 'REUSE_QUOTE_AFTER' time, the quotes can be reused.
		
		
	private struct MethodInfo 
	{
		public CommandType m_type;
		public List<string> m_params;
	}
		
		
	private struct MethodInvokedInfo 
	{
		public CommandType m_type;
		public float m_invokeTime;
	}
	
	protected enum CommandType {
		Login,
		ReportScore,
		UpdateRankings,
		ShowLeaderboards,
		ShowAchievements,
		AchievementIncrement,
		AchievementUnlock,
		AchievementReveal,
		LoadAchievements,
		UpdateRanking
	}
	/// <summary>
	/// Every CommandType needs an entry here, since dispatch and release read the cost with the
	/// indexer and a missing entry throws KeyNotFoundException.
	/// </summary>
	private readonly Dictionary<CommandType, int> m_quotesCost = new Dictionary<CommandType, int>{
														{CommandType.Login,1},
														{CommandType.ReportScore,2},
														{CommandType.UpdateRankings,1},
														{CommandType.ShowLeaderboards,1},
														{CommandType.ShowAchievements,1},
														{CommandType.AchievementIncrement,2},
														{CommandType.AchievementUnlock,2},
														{CommandType.AchievementReveal,2},
														{CommandType.LoadAchievements,1},
														{CommandType.UpdateRanking,1},
														};
		
	private Queue<MethodInfo> m_methodQueued;
	private Queue<MethodInvokedInfo> m_invokedInfo;

	/// <summary>
	/// Sum of the costs of commands invoked within the last REUSE_QUOTE_AFTER seconds, released as
	/// each one expires.
	/// </summary>
	private int m_usingQuotes;
	
	
	/// <summary>
	/// A subclass that declares its own Awake would replace this one and leave the queues unset.
	/// </summary>
	void Awake()
	{
		m_methodQueued = new Queue<MethodInfo>();
		m_invokedInfo = new Queue<MethodInvokedInfo>();
		StartCoroutine(PlaySevicesUpdate());
	}
	
	IEnumerator PlaySevicesUpdate()
	{
		while(true)
		{
			CheckQuotes();
			if(m_methodQueued.Count > 0)
				CallMethodFromQueue();
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	protected void OnEnable() {
		
	}

	protected void OnDisable() {
		
	}

	/// <summary>
	/// Releases at most one expired invocation per tick, so several that expire together are freed
	/// 0.1 s apart.
	/// </summary>
	private void CheckQuotes()
	{
		if(m_invokedInfo.Count > 0)
		{
			MethodInvokedInfo info = m_invokedInfo.Peek();
			//Discount quotes if already made
			if(Time.unscaledTime > info.m_invokeTime + REUSE_QUOTE_AFTER)
			{
				m_invokedInfo.Dequeue();
				m_usingQuotes -= m_quotesCost[info.m_type];
			}
		}
	}
	
	private void CallMethodFromQueue()
	{
		MethodInfo method = m_methodQueued.Peek();
		// The total must stay below MAX_QUOTES_PER_SEC, so at most 4 units are held at once; for
		// example, with 2 in use a ReportScore costing 2 runs (4 < 5), but a second one must wait
		// until quota is released.
		if(m_usingQuotes + m_quotesCost[method.m_type] < MAX_QUOTES_PER_SEC )// Check if can make the quotes
		{
			m_methodQueued.Dequeue();
			m_usingQuotes += m_quotesCost[method.m_type];
			m_invokedInfo.Enqueue(new MethodInvokedInfo{m_type = method.m_type, m_invokeTime = Time.unscaledTime});
			Debug.Log ("Invoked " + method.m_type + " on time " + Time.unscaledTime);
			switch(method.m_type)
			{
			case CommandType.Login:
				QConnect();
				break;
			case CommandType.ReportScore:
				QSubmitScore(method.m_params[0],long.Parse(method.m_params[1]));
				break;
			case CommandType.ShowLeaderboards:
				// A null first parameter, as queued when no leaderboard id is given, means show
				// every leaderboard.
				if(method.m_params[0] == null)
					QShowLeaderboardsUI();
				else
					QShowLeaderboard(method.m_params[0]);
				break;
			case CommandType.UpdateRankings:
				QUpdateRankings();
				break;
			case CommandType.ShowAchievements:
				QShowAchievements();
				break;
			case CommandType.AchievementIncrement:
				QAchievementIncrement(method.m_params[0],int.Parse(method.m_params[1]));
				break;
			case CommandType.AchievementReveal:
				QAchievementReveal(method.m_params[0]);
				break;
			case CommandType.AchievementUnlock:
				QAchievementUnlock(method.m_params[0]);
				break;
			case CommandType.LoadAchievements:
				QLoadAchievements();
				break;
			case CommandType.UpdateRanking:
				QUpdateRanking(method.m_params[0]);
				break;
			}
		}
	}
	
	/// <summary>
	/// Three parameter slots are always stored, padded with nulls, so reading m_params[0] never
	/// goes out of range; numbers travel as strings and are parsed at dispatch.
	/// </summary>
	protected void QueueMethod(CommandType command, string param1 = null,string param2 = null, string param3 = null)
	{
		m_methodQueued.Enqueue(new MethodInfo{m_type = command, m_params = new List<string>{param1,param2,param3}});
	}
		
	protected abstract void QConnect();
		
	protected abstract void QSubmitScore(string leaderboardId, long scores);
		
	protected abstract void QShowLeaderboard(string leaderboardId);

	protected abstract void QShowLeaderboardsUI();

	protected abstract void QUpdateRankings();

    protected abstract void QUpdateRanking(string leaderboardId);

	protected abstract void QShowAchievements();
		
	protected abstract void QAchievementIncrement(string achievementId, int numSteps);
		
	protected abstract void QAchievementUnlock(string achievementId);

	protected abstract void QAchievementReveal(string achievementId);

	protected abstract void QLoadAchievements();
}
