/*
 * A drop sprite that starts obsolete until Reset places it. It then scales and fades in over a
 * fifth of a time unit and falls under gravity of 1000. It flags itself obsolete again once y plus
 * half its height goes below the bottom of the screen.
 */
using System;using UnityEngine;public class Drop:FSprite{bool _appearing;float _progress;float _velocity;public bool obsolete;float _size;public Drop(float scale):base("Drop"){_size=scale;anchorY=1.0f;obsolete=true;scale=0.0f;}
public void Reset(float x,float y){SetPosition(x,y);_appearing=true;obsolete=false;_progress=0.0f;_velocity=0.0f;scale=0.0f;alpha=0.0f;}
public void Update(float time){if(_appearing)
{const float progressSpeed=5.0f;_progress+=(progressSpeed*time);scale=_progress*_size;alpha=_progress;if(_progress>=1.0f)
_appearing=false;}
else
{const float gravity=1000.0f;_velocity-=(gravity*time);y+=(_velocity*time);if((y+height*0.5f)<(-Futile.screen.halfHeight))
obsolete=true;}}}
