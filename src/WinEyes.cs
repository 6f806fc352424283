/*
 * Animated monster eyes. Each eye is its own spacer holding the eye, pupil, shine and lid sprites,
 * and a blink squashes both spacers vertically. Update, called with the frame time, counts down to
 * random blinks, moves the pupils toward their targets, and now and then picks a random look
 * direction. The look holds briefly before the pupils return to rest. ResetEyes cancels a running
 * blink and ends any look.
 */
using System;using UnityEngine;public class MonsterEyes:FSpacer{FSpacer _leftContainer;FSpacer _rightContainer;FSprite _eyeLeft;FSprite _eyeRight;FSprite _pupilLeft;FSprite _pupilRight;Vector2 _pupilPosLeft;Vector2 _pupilPosRight;Vector2 _pupilPosLeftDest;Vector2 _pupilPosRightDest;float _lookTimer;float _nextBlinkTime;float _blinkProgress;bool _blinking;public MonsterEyes():base(FSpacerType.Horizontal){spacing=-10;_nextBlinkTime=3.0f;_leftContainer=new FSpacer(FSpacerType.Horizontal);AddChild(_leftContainer);_eyeLeft=new FSprite("Eye_Left");_leftContainer.AddChild(_eyeLeft);_rightContainer=new FSpacer(FSpacerType.Horizontal);AddChild(_rightContainer);_eyeRight=new FSprite("Eye_Right");_rightContainer.AddChild(_eyeRight);_leftContainer.UpdatePositions();_rightContainer.UpdatePositions();UpdatePositions();_pupilLeft=new FSprite("Pupil_Left");_pupilLeft.x=_eyeLeft.x-6;_pupilLeft.y=_eyeLeft.y-6;_leftContainer.AddStaticChild(_pupilLeft);FSprite eyeShineLeft=new FSprite("Eye_Shine_Left");eyeShineLeft.x=_eyeLeft.x;eyeShineLeft.y=_eyeLeft.y;_leftContainer.AddStaticChild(eyeShineLeft);FSprite eyeLidLeft=new FSprite("Eye_Lid_Left");eyeLidLeft.x=_eyeLeft.x;eyeLidLeft.y=_eyeLeft.y;_leftContainer.AddStaticChild(eyeLidLeft);_pupilRight=new FSprite("Pupil_Right");_pupilRight.x=_eyeRight.x+6;_pupilRight.y=_eyeRight.y-6;_rightContainer.AddStaticChild(_pupilRight);FSprite eyeShineRight=new FSprite("Eye_Shine_Right");eyeShineRight.x=_eyeRight.x;eyeShineRight.y=_eyeRight.y;_rightContainer.AddStaticChild(eyeShineRight);FSprite eyeLidRight=new FSprite("Eye_Lid_Right");eyeLidRight.x=_eyeRight.x;eyeLidRight.y=_eyeRight.y;_rightContainer.AddStaticChild(eyeLidRight);_pupilPosLeft=_pupilLeft.GetPosition();_pupilPosLeftDest=_pupilLeft.GetPosition();_pupilPosRight=_pupilRight.GetPosition();_pupilPosRightDest=_pupilRight.GetPosition();}
/// <summary>
/// Blink progress rises at six per time unit, and scaleY is 1 minus C_curve of the eased progress.
/// Once the blink completes, the next one is scheduled 1.5 to 4 units later.
/// </summary>
public void Update(float time){if(_blinking)
{const float blinkTimeMultiplier=6.0f;_blinkProgress+=(time*blinkTimeMultiplier);_leftContainer.scaleY=1.0f-NMMath.C_curve(NMMath.EaseOutSine(_blinkProgress));_rightContainer.scaleY=_leftContainer.scaleY;if(_blinkProgress>=1.0f)
{_blinking=false;_nextBlinkTime=NMRandom.Range(1.5f,4.0f);}}
else
{_nextBlinkTime-=MmmFingersMain.time;if((_nextBlinkTime)<=0.0f)
{SoundPlayer.instance.PlaySound("Blink");_blinkProgress=0.0f;_blinking=true;}}
// Pupils merge toward their targets at a rate of 50 times the frame time. _lookTimer keeps falling
// below zero, and only after it passes -5 can the NMRandom.Int(1000) < 100 test start a new look.
// A look moves each pupil from rest by 12% of the eye width horizontally and 8% vertically along a
// vector whose y lies in -1..0, then holds for 0.5 to 1.
const float merge_multiplier=50.0f;_pupilLeft.x=NMMath.Merge(_pupilLeft.x,_pupilPosLeftDest.x,merge_multiplier*time);_pupilLeft.y=NMMath.Merge(_pupilLeft.y,_pupilPosLeftDest.y,merge_multiplier*time);_pupilRight.x=NMMath.Merge(_pupilRight.x,_pupilPosRightDest.x,merge_multiplier*time);_pupilRight.y=NMMath.Merge(_pupilRight.y,_pupilPosRightDest.y,merge_multiplier*time);_lookTimer-=time;if((_lookTimer<-5.0f)&&NMRandom.Int(1000)<100)
{Vector2 vLook=new Vector2(NMRandom.Range(-1.0f,1.0f),NMRandom.Range(-1.0f,0.0f));float angle=RXUtils.GetAngle(vLook);angle=-NMMath.DegreesToRadians(angle);float moveX=_eyeLeft.width*0.12f;float moveY=_eyeLeft.width*0.08f;_pupilPosLeftDest.x=_pupilPosLeft.x+(Mathf.Cos(angle)*moveX);_pupilPosLeftDest.y=_pupilPosLeft.y+(Mathf.Sin(angle)*moveY);_pupilPosRightDest.x=_pupilPosRight.x+(Mathf.Cos(angle)*moveX);_pupilPosRightDest.y=_pupilPosRight.y+(Mathf.Sin(angle)*moveY);_lookTimer=NMRandom.Range(0.5f,1.0f);}
// While the timer is negative the targets return to rest, so a look ends when its hold runs out,
// and about five more units pass before the next one can start.
if(_lookTimer<0.0f)
{_pupilPosLeftDest=_pupilPosLeft;_pupilPosRightDest=_pupilPosRight;}}
/// <summary>
/// Zeroing the timer ends any look on the next Update. A running blink is finished at once by
/// evaluating the curve at 1, and the next blink is pushed 3 to 5 units away.
/// </summary>
public void ResetEyes(){_lookTimer=0.0f;if(_blinking)
{_blinking=false;_blinkProgress=1.0f;_leftContainer.scaleY=1.0f-NMMath.C_curve(NMMath.EaseOutSine(_blinkProgress));_rightContainer.scaleY=_leftContainer.scaleY;_nextBlinkTime=NMRandom.Range(3.0f,5.0f);}}}
