/// <summary>
/// Implicit values: Off 0, ReliableDeltaCompressed 1, Unreliable 2, UnreliableOnChange 3. Unity
/// stores enum fields as integers, so reordering changes saved settings.
/// </summary>
public enum ViewSynchronization {
		/// <summary>Turns off networking for this PhotonView. </summary>
		Off,
		/// <summary>Broadcasts state changes at a fixed rate, defined in SerializationRate. State is delta-encoded and then reliably sent to other clients using the Photon Server.</summary>
		ReliableDeltaCompressed,
		/// <summary>Broadcasts state changes at a fixed rate, defined in SerializationRate. State data is sent unreliably. Fast! Not guaranteed to arrive (but descrialization won't change to an older state).</summary>
		Unreliable,
		/// <summary>Broadcasts state changes as soon as they are done (by LateUpdate). Note that this can add quite an overhead. State data is sent unreliably. Fast! Not guaranteed to arrive (but descrialization won't change to an older state).</summary>
		UnreliableOnChange
}
