/*
 * Spawns copies of the Doober prefab around this object, in timed bursts queued by Emit or at a
 * fixed interval when Constant is set. Each copy either falls under gravity or flies toward
 * Target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DooberEmitter : MonoBehaviour
{
	public GameObject Doober;
	
	public Vector3 EmitterSize;
	
	public bool Falling;
	
	public GameObject Target;
	
	public Vector3 Velocity;
	
	public bool Constant;
	
	public float ConstantRate;
	
	private float LastConstantEmit;
	
	private Queue<float> EmitQueue;
	
	private Rect RandRange;
	
	void Start()
	{
		EmitQueue = new Queue<float>();
	}
	
	void Update()
	{
		if (EmitQueue.Count > 0) {
			// Queued times are absolute, so every entry already past is spawned this frame. The
			// comparison is strict, so the first entry from Emit waits for a later frame.
			while (EmitQueue.Count > 0 && EmitQueue.Peek() < Time.time) {
				EmitQueue.Dequeue();
				EmitDoober(RandRange);
			}
		}
		
		if (Constant && Time.time > LastConstantEmit + ConstantRate) {
			EmitDoober(new Rect(0, 0, 0, 0));
			LastConstantEmit = Time.time;
		}
	}
	
	public void Emit(int count, float timespan, Rect randRange)
	{
		// All pending entries share this range, so a second Emit call changes it for entries still
		// queued.
		RandRange = randRange;
		
		float currTime = Time.time;
		// Example: Emit(4, 2, r) at time t queues t, t+0.5, t+1 and t+1.5.
		float emitSpacing = timespan / count;

		for(int i = 0; i < count; i++) {
			EmitQueue.Enqueue(currTime);
			currTime += emitSpacing;
		}
	}
	
	public void EmitTest() {
		
	}
	
	public void EmitDoober(Rect randRange)
	{
		GameObject obj = (GameObject)Object.Instantiate(Doober, transform.position + new Vector3(Random.value * EmitterSize.x, Random.value * EmitterSize.y, Random.value * EmitterSize.z - 10.0f), Doober.transform.rotation);
		Doober component = obj.GetComponent<Doober>();
		
		if(Falling)
		{
			component.UseGravity();
		}
		else
		{
			component.UseTarget(Target, randRange);
		}
	}
}
