/*
 * Steps a GameObject toward a local-space target each time its owner calls Update, then invokes a
 * callback on arrival.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class BattleTweenAnim
{
  private Vector3 _targetPos;
  private GameObject _text;
  private float _speed;
  private Action _onComplete;

  public BattleTweenAnim(GameObject text, Vector3 targetPos, float speed, Action onComplete)
  {
    _text = text;
    _targetPos = targetPos;
    _speed = speed;
    _onComplete = onComplete;
  }

  public void Update()
  {
    // Speed is a distance per call, not per second, because nothing scales it by frame time.
    _text.transform.localPosition = Vector3.MoveTowards(_text.transform.localPosition, _targetPos, _speed);

    if (Mathf.Abs(Vector3.Distance(_text.transform.localPosition, _targetPos)) < 0.01f)
    {
      _onComplete();
    }
  }
}
