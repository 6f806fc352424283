/*
 * Stretchable jaw pieces, each built from three sub-sprites of one atlas element. The two end
 * slices keep their natural height, and the middle slice is scaled so the total equals the
 * requested height. uvPosition splits the element, and 5 source pixels are trimmed on each side of
 * the split. For an element 100 high with uvPosition 0.73, the end slices are 68 and 22 high and
 * the middle covers the remaining 10% of the source. JawBottom adds a tongue that sweeps across
 * when Lick is called.
 */
using System;using UnityEngine;public class JawTop:FSpacer{public JawTop(float height):base(FSpacerType.Vertical){const float uvPosition=0.73f;FAtlasElement element=Futile.atlasManager.GetElementWithName("Jaw_Top");float oriHeight=element.sourceRect.height;float elementScaleTop=(oriHeight*uvPosition-5)/oriHeight;float elementScaleBottom=(oriHeight*(1.0f-uvPosition)-5)/oriHeight;float bottomHeight=oriHeight*elementScaleBottom;float topHeight=oriHeight*elementScaleTop;float middleHeight=height-bottomHeight-topHeight;FSubSprite sprBottom=new FSubSprite("Jaw_Top",new Rect(0.0f,1.0f-elementScaleBottom,1.0f,elementScaleBottom));AddChild(sprBottom);FSubSprite sprMiddle=new FSubSprite("Jaw_Top",new Rect(0.0f,elementScaleTop,1.0f,1.0f-elementScaleBottom-elementScaleTop));AddChild(sprMiddle);FSubSprite sprTop=new FSubSprite("Jaw_Top",new Rect(0.0f,0.0f,1.0f,elementScaleTop));AddChild(sprTop);sprMiddle.scaleY=middleHeight/sprMiddle.height;UpdatePositions();}}
/// <summary>
/// Uses the same three-slice build with uvPosition 0.24, but the slice names are swapped, so
/// _topHeight holds the larger slice: a 100-high element gives 71 and 19. The hidden tongue sweeps
/// from 0.7 widths left to 0.7 widths right, from y -30 toward 35% of the height, rotating from -20
/// to 20.
/// </summary>
public class JawBottom:FSpacer{float _topHeight;FSprite _tongue;bool _licking;float _lickProgress;float _tongueStartX;float _tongueEndX;float _tongueStartY;float _tongueEndY;float _tongueRotationStart;float _tongueRotationEnd;public JawBottom(float height):base(FSpacerType.Vertical){const float uvPosition=0.24f;_tongue=new FSprite("Tongue");AddStaticChild(_tongue);FAtlasElement element=Futile.atlasManager.GetElementWithName("Jaw_Bottom");float oriHeight=element.sourceRect.height;float elementScaleTop=(oriHeight*uvPosition-5)/oriHeight;float elementScaleBottom=(oriHeight*(1.0f-uvPosition)-5)/oriHeight;_topHeight=oriHeight*elementScaleBottom;float bottomHeight=oriHeight*elementScaleTop;float middleHeight=height-_topHeight-bottomHeight;FSubSprite sprTop=new FSubSprite("Jaw_Bottom",new Rect(0.0f,1.0f-elementScaleBottom,1.0f,elementScaleBottom));AddChild(sprTop);FSubSprite sprMiddle=new FSubSprite("Jaw_Bottom",new Rect(0.0f,elementScaleTop,1.0f,1.0f-elementScaleBottom-elementScaleTop));AddChild(sprMiddle);FSubSprite sprBottom=new FSubSprite("Jaw_Bottom",new Rect(0.0f,0.0f,1.0f,elementScaleTop));AddChild(sprBottom);sprMiddle.scaleY=middleHeight/sprMiddle.height;UpdatePositions();_tongue.x=-width*0.7f;_tongue.y=-30;_tongue.isVisible=false;_tongueStartX=_tongue.x;_tongueEndX=width*0.7f;_tongueStartY=_tongue.y;_tongueEndY=height*0.35f;_tongueRotationStart=-20.0f;_tongueRotationEnd=20.0f;}
public float topHeight {get{return _topHeight;}}
public bool licking {get{return _licking;}}
/// <summary>
/// Ignored while a lick is running; otherwise it resets the tongue to its start pose and queues the
/// lick and swallow sounds at 0.1 and 1.0.
/// </summary>
public void Lick(){if(!_licking)
{_licking=true;_lickProgress=0.0f;_tongue.isVisible=true;_tongue.x=_tongueStartX;_tongue.y=_tongueStartY;_tongue.rotation=_tongueRotationStart;SoundPlayer.instance.PlaySoundDelayed("Lick",0.1f);SoundPlayer.instance.PlaySoundDelayed("Swallow",1.0f);}}
/// <summary>
/// Progress rises at 1.5 per unit, so a lick lasts two thirds of a unit. x is eased and clamped, y
/// follows C_curve of the progress, and rotation is linear. At progress 1 the tongue hides and
/// licking ends.
/// </summary>
public void Update(float time){if(_licking)
{const float multiplier=1.5f;_lickProgress+=(time*multiplier);_tongue.x=NMMath.Lerp_clamp_ease(_tongueStartX,_tongueEndX,_lickProgress,EaseMethods.easeMethodInOutSine);_tongue.y=NMMath.Lerp(_tongueStartY,_tongueEndY,NMMath.C_curve(_lickProgress));_tongue.rotation=NMMath.Lerp(_tongueRotationStart,_tongueRotationEnd,_lickProgress);if(_lickProgress>=1.0f)
{_licking=false;_tongue.isVisible=false;}}}}
