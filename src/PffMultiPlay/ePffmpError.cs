/*
 * Defines error kinds as an enum with fixed integer values, none zero.
 */
using UnityEngine;

namespace PffMultiPlay
{
	public enum ePffmpError{
		Disconnect = 1,
		NoOperation = 2,
		Exception = 3,
		Other = 100,
	}
	
}
