/*
 * Holds the phase, error kind and disconnect cause of one multiplayer failure.
 */
using UnityEngine;

namespace PffMultiPlay
{
	public class PffmpError
	{
		public ePffmpPhase		phase;
		public ePffmpError		error;
		public DisconnectCause	d_cause;
	}
}
