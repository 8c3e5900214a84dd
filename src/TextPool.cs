using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton that recycles TextEffect objects instead of instantiating one per
/// message.
/// </summary>
public class TextPool
{
	private Queue<TextEffect> texts;
	private GameObject parent;
    /// <summary>
    /// The TextPool singleton.
    /// </summary>
    private static TextPool instance;
    /// <summary>
    /// Initializes an new instance of TextPool.
    /// </summary>
    private TextPool()
    {
		texts = new Queue<TextEffect>();
    }
    /// <summary>
    /// Gives the Text singleton instance (creates if null).
    /// </summary>
    /// <value>
    /// The text pool instance.
    /// </value>
    public static TextPool Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new TextPool();
            }
            return instance;
        }
    }
	/// <summary>
    /// Plays the effect from pool if avaliable, else creates new.
    /// </summary>
    /// <param name='text'>
    /// The text.
    /// </param>
    /// <param name='color'>
    /// Color.
    /// </param>
    /// <param name='pos'>
    /// Position in the screen.
    /// </param>
    public void PlayEffect(string text, Color color, Vector3 pos)
    {
		TextEffect obj;
        // Reuses the oldest returned effect first; a new one is loaded only when the queue is
        // empty.
        if (texts.Count != 0)
        {
            obj = texts.Dequeue();
        }
        else
        {
			if (parent==null)
			{
				parent = new GameObject ("TextEffects");
			};
			
            // Needs a prefab named TextEffect in a Resources folder that carries a TextEffect
            // component.
            var effect = Resources.Load("TextEffect");
            var gameObject = Object.Instantiate(effect) as GameObject;
			gameObject.transform.parent = parent.transform;
			obj = gameObject.GetComponent<TextEffect>();
        }
        // Subscribed on every play and removed again in AddToQueue, so each effect goes back to
        // the pool once per showing.
        obj.StopEffect += AddToQueue;
        obj.SetText(text, color, pos);
        obj.ShowWaitClose();
    }
    /// <summary>
    /// Adds to queue.
    /// </summary>
    /// <param name='effect'>
    /// unused Text Effect to return to pool.
    /// </param>
    private void AddToQueue(TextEffect effect)
    {
        texts.Enqueue(effect);
        effect.StopEffect -= AddToQueue;
    }
}
