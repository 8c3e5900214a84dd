/*
 * Animates a tornado on the board: MoveTornado glides it to a world position and then calls back,
 * while Kill and Clear end it with or without a particle burst. Start caches the components the
 * other methods use.
 */
using UnityEngine;
using System.Collections;
using System;

public class TornadoController : MonoBehaviour {

	private  Animator _myAnimator;
	private  ParticleSystem _myEffect;
	private SpriteRenderer _myRenderer;
	private bool _isMoving;

	public bool  IsMoving { 
		get{ return _isMoving;}
	}

	void Start () {
		_myAnimator = gameObject.GetComponent<Animator>();
		_myEffect = gameObject.GetComponentInChildren<ParticleSystem>();
		_myRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
	}

	/// <summary>
	/// Hides the sprite and stops animation but plays the particles, destroying the object one
	/// second later so the burst stays visible.
	/// </summary>
	public void Kill() {
		_myAnimator.enabled = false;
		_myRenderer.enabled = false;
		_myEffect.Play();
		Destroy(gameObject, 1.000f);
	}

	public void Clear() {
		_myAnimator.enabled = false;
		if (_myEffect.isPlaying) {
			_myEffect.Stop();
			_myEffect.Clear();
		}
        // Stopping the coroutine here means a pending move's callback never runs.
        if (_isMoving)
        {
            StopAllCoroutines();
        }
        _isMoving = false;
        Destroy(gameObject);
	}

	public void MoveTornado(Action onSuccess, Vector3 pos) {
		_isMoving = true;
        this.StartCoroutine(MoveRoutine(onSuccess, pos));
	}

    private IEnumerator MoveRoutine(Action onSuccess, Vector3 pos)
    {
        // SmoothDamp eases toward the target with about 0.3 s smoothing; once within 0.5 units the
        // position snaps to the target and the loop ends after this frame.
        float smoothTime = 0.3F;
        Vector3 velocity = Vector3.zero;

        while (IsMoving)
        {
            transform.position = Vector3.SmoothDamp(transform.position, pos, ref velocity, smoothTime);
            if (Vector3.Distance(transform.position, pos) < 0.5f) {
                transform.position = pos;
				_isMoving = false;
			}
            yield return 0;
        }
        onSuccess();
    }
}
