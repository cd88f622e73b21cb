/*
 * Limits how many animals are in the scene. Each added animal gets a deadline, and when the queue
 * is full the oldest animal is told to move out. The returned value is how long to wait before the
 * new one.
 */
using System.Collections.Generic;
using UnityEngine;
using Scripts.Behavior;

public class QueueControl : MonoBehaviour
{
	private Queue<AnimalExistInfo> animalQueue;
	private float animalExistTime;
    private float timeToMoveOff;
    private int maximunAnimalAmount;

	public void InitData(float _animalExistTime, float _timeToMoveOff, int _maximunAnimalAmount)
	{
		animalQueue = new Queue<AnimalExistInfo>();
		animalExistTime = _animalExistTime;
        timeToMoveOff = _timeToMoveOff;
        maximunAnimalAmount = _maximunAnimalAmount;
	}

	public float AddAnimalToQueue(IAnimal _animal)
	{
        float countDown = 0;
		// InitData must run first. Before it does, -1 is returned and nothing is queued.
		if (animalQueue == null)
		{
			Debug.Log("Chua tao queuem, dong debug dang le khong in ra, kiem tra lai logic");
			return -1;
		}
		//Dequeux akai du ma ngay tu dau^
		if(animalQueue.Count >= maximunAnimalAmount)
		{
            countDown = GetCountDownTime();
		}
		animalQueue.Enqueue(new AnimalExistInfo(_animal, animalExistTime));
        return countDown;
    }

	private float GetCountDownTime()
	{
        if (animalQueue.Count > 0 && animalQueue.Count >= maximunAnimalAmount)
        {
            // Example: with timeToMoveOff 2, an oldest animal with 4 s left moves out over 4 s and
            // the caller gets 6. A maximum of 0 gives 0, because an empty queue is never dequeued.
            return animalQueue.Dequeue().GetCountDown() + timeToMoveOff;
        }
        return 0;
	}
}

public class AnimalExistInfo
{
	private IAnimal animal;
	private float existTimeout;

	public AnimalExistInfo(IAnimal _animal, float _existTime)
	{
		animal = _animal;
		existTimeout = Time.realtimeSinceStartup + _existTime;
	}

	public float GetCountDown()
	{
		// Uses unscaled real time. A past deadline gives 0, so the animal moves out at once, and
		// every read also triggers the move.
		float countDown = existTimeout - Time.realtimeSinceStartup;
		if (countDown < 0)
		{
			countDown = 0;
		}
		animal.MoveOutOfScene(countDown);
		return countDown;
	}
}
