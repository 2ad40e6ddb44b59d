/*
 * Keeps a list of remote candidates found by local broadcast discovery. Each message adds a
 * candidate for a new IPv4 address other than this machine's, or refreshes a known one; while
 * broadcasting, candidates silent longer than CandidateLifeTime are dropped every CheckInterval
 * seconds, and stopping broadcasting drops them all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Ru.Mirefen.SocketMessagingV2;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
	public class LocaleMatchMaking: LocaleMatchMakingDiscovering
	{
		public float CandidateLifeTime = 15f;
		public float CheckInterval = 2f;
		public Action<RemoteCandidate> OnAddCandidate = (RemoteCandidate candidate) => {};
		public Action<RemoteCandidate> OnRemoveCandidate = (RemoteCandidate candidate) => {};

		public List<RemoteCandidate> Candidates{ get; private set;}

		protected override void Awake()
		{
			base.Awake();
			Candidates = new List<RemoteCandidate>();
		}

		private float lastCheckTime;

		protected override void OnReceiveIp(string ip, string data)
		{
			if(!IsBroadcasting) return;

			string extractedIp;
			var extractResult = IpExtracter.Extract(ip, out extractedIp);
			if (extractResult) {
				if(Network.player.ipAddress != extractedIp) {
					RemoteCandidate candidate;

					candidate = Candidates.Find(x => x.Address == extractedIp);

					if (candidate == null) {
						// Broadcast data is parsed only on first sight; later messages from the
						// same address only refresh LastUpdateTime.
						BroadcastData broadcastData = BroadcastData.Parse(data);
						candidate = new RemoteCandidate { 
							Address = extractedIp,
							BroadcastData = broadcastData, 
							LastUpdateTime = Time.time
						};

						Candidates.Add(candidate);
						OnAddCandidate(candidate);
					} else {
						candidate.LastUpdateTime = Time.time;
					}
				}
			}
		}

		protected override void OnStopBroadcasting()
		{
			base.OnStopBroadcasting();
			ReleaseCandidates();
		}

		private void Update()
		{
			if(IsBroadcasting && (Time.time > lastCheckTime + CheckInterval)) {
				CheckCandidates();
				lastCheckTime = Time.time;
			}
		}

		private void CheckCandidates()
		{
			var candidates = Candidates.ToArray();

			foreach (var candidate in candidates) {
				// Example: with the defaults, a candidate last heard at 10s is removed at the
				// first check after 25s, which runs at most about 2s later.
				if (candidate.LastUpdateTime + CandidateLifeTime < Time.time) {
					Candidates.Remove(candidate);
					OnRemoveCandidate(candidate);
				}
			}
		}

		/// <summary>
		/// Очищает список кандидатов
		/// </summary>
		private void ReleaseCandidates()
		{
			// Iterating a copy lets entries be removed inside the loop, with OnRemoveCandidate
			// raised for each.
			var candidates = Candidates.ToArray();
			foreach (var candidate in candidates) {
				Candidates.Remove(candidate);
				OnRemoveCandidate(candidate);
			}
		}
	}
}
