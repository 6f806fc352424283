/*
 * A shadowed "+1" label that rises by speed times the frame time every update. Meanwhile it steps
 * through states: an elastic scale-in, then a fade and shrink, then removal from its container.
 * Reset restores the defaults so the same instance can run again.
 */
using System;using UnityEngine;public class Floater:FLabelShadow{FloaterStates _state;float _progress;public float baseScale;public float speed;public Floater():base("Font","+1"){shadowAlpha=0.3f;shadowOffsetX*=2.0f;shadowOffsetY*=2.0f;Reset();ListenForUpdate(Update);}
public void Reset(){_progress=0.0f;baseScale=1.0f;alpha=1.0f;speed=20.0f;_state=FloaterStates.Appearing;}
public void Update(){float time=MmmFingersMain.time;y+=time*speed;switch(_state){case FloaterStates.Appearing:_progress+=time*1.0f;scale=baseScale*NMMath.EaseOutElastic(_progress);if(_progress>=1.0f){_progress=0.0f;_state=FloaterStates.Disappearing;}
break;case FloaterStates.Floating:_progress+=time*10.0f;if(_progress>=1.0f){_progress=0.0f;_state=FloaterStates.Disappearing;}
// Alpha falls at four per time unit, so the fade takes a quarter unit; scale shrinks at six per
// unit and is clamped to 0..1.
break;case FloaterStates.Disappearing:_progress+=time*4.0f;alpha=1.0f-_progress;scale-=time*6.0f;scale=Mathf.Clamp01(scale);if(_progress>=1.0f){_progress=0.0f;_state=FloaterStates.Done;}
break;case FloaterStates.Done:RemoveFromContainer();break;}}
public FloaterStates state {get{return _state;}}}
