// Stand-in for Unity's engine: coroutines and what they wait on (WaitForSeconds, AsyncOperation, WWW ...).
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		public bool isDone { get { return done; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done, endOfFrame;
		internal float resumeAt = -1f;
		internal Func<bool> waitUntil;
		internal int resumeFrame;

		internal bool Ready(bool atEndOfFrame)
		{
			if (done || endOfFrame != atEndOfFrame) return false;
			if (waitUntil != null && !waitUntil()) return false;
			if (resumeAt >= 0f && Time.time < resumeAt) return false;
			return Time.frameCount >= resumeFrame;
		}

		// Runs to the next yield and records what it waits on.
		internal void Step()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { done = true; return; }
			object y = routine.Current;
			waitUntil = null; resumeAt = -1f; endOfFrame = false;
			resumeFrame = Time.frameCount + (Runtime.inFrame ? 1 : 0);
			if (y is WaitForSeconds) resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is WaitForEndOfFrame) { endOfFrame = true; resumeFrame = Time.frameCount; }
			else if (y is Coroutine) { Coroutine c = (Coroutine)y; waitUntil = () => c.done; }
			else if (y is AsyncOperation) { AsyncOperation a = (AsyncOperation)y; waitUntil = () => a.isDone; }
			else if (y is WWW) { WWW w = (WWW)y; waitUntil = () => w.isDone; }
			else if (y is IEnumerator) { Coroutine c = owner.StartCoroutine((IEnumerator)y); waitUntil = () => c == null || c.done; }
		}
	}

	// Reads file:// URLs and local paths; with no network, http(s) requests fail with an error.
	public sealed class WWW
	{
		public readonly string url;
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		public WWW(string url)
		{
			this.url = url;
			Host.Later(Load);
		}
		void Load()
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (url.StartsWith("http://") || url.StartsWith("https://")) error = "Could not resolve host: no network";
			else if (!File.Exists(path)) error = "Couldn't open file " + path;
			else bytes = File.ReadAllBytes(path);
			isDone = true;
		}
	}
}
