/*
 * A tray holding the leaderboard and achievements buttons in a horizontal spacer drawn over a
 * nine-slice background. Open records a position and starts the appearing animation, and Close
 * starts the disappearing one. Update, registered in the constructor, advances progress at three
 * per time unit, so each animation lasts a third of a unit. It eases the background width and
 * alpha and fades the buttons in the second half of the opening or the first half of the closing.
 * Each frame it also offsets the container from the stored position by half the current background
 * width.
 */
using System;using UnityEngine;public class GooglePlayButtonsTray:FContainer{GooglePlayButtonsTrayStates _state;float _progress;FSliceSprite _background;float _backgroundWidthDest;FSpacer _spacer;FButtonScale _buttonLeaderboard;FButtonScale _buttonAchievements;float _xPos;float _yPos;public GooglePlayButtonsTray(FButtonScale buttonLeaderboard,FButtonScale buttonAchievements){_buttonLeaderboard=buttonLeaderboard;_buttonAchievements=buttonAchievements;_background=new FSliceSprite("Shadow",100.0f,100.0f,10,10,10,10);_background.alpha=0.0f;AddChild(_background);_spacer=new FSpacer(FSpacerType.Horizontal);_spacer.marginRight=Defines.GUI_SPACING*5.0f;_spacer.marginLeft=-_buttonLeaderboard.sprite.width*0.5f;_spacer.AddChild(_buttonLeaderboard);_spacer.AddChild(_buttonAchievements);_spacer.UpdatePositions();AddChild(_spacer);_state=GooglePlayButtonsTrayStates.Closed;ListenForUpdate(Update);}
/// <summary>
/// Snaps straight to the closed, invisible state with no animation, unlike Close.
/// </summary>
public void Reset(){_buttonLeaderboard.alpha=0.0f;_buttonAchievements.alpha=0.0f;_background.alpha=0.0f;_state=GooglePlayButtonsTrayStates.Closed;_progress=0.0f;}
/// <summary>
/// The target width is the spacer's laid-out width. The background height is the leaderboard sprite
/// height less 13, and the width starts at zero so it can grow.
/// </summary>
public void Open(float xPos,float yPos){_buttonLeaderboard.alpha=0.0f;_buttonAchievements.alpha=0.0f;_backgroundWidthDest=_spacer.width;_background.width=0.0f;_background.height=_buttonLeaderboard.sprite.height-13.0f;_background.alpha=0.0f;_xPos=xPos;_yPos=yPos;_state=GooglePlayButtonsTrayStates.Appearing;_progress=0.0f;}
public void Close(){_state=GooglePlayButtonsTrayStates.Disappearing;_progress=0.0f;}
/// <summary>
/// The buttons stay invisible for the first half; from progress 0.5 their alpha ramps linearly,
/// e.g. progress 0.75 gives alpha 0.5.
/// </summary>
public void Update(){switch(_state){case GooglePlayButtonsTrayStates.Closed:break;case GooglePlayButtonsTrayStates.Appearing:_progress+=MmmFingersMain.time*3.0f;_background.width=NMMath.Lerp_ease(0.0f,_backgroundWidthDest,_progress,EaseMethods.easeMethodInOutSine);_background.alpha=NMMath.Lerp_ease(0.0f,1.0f,_progress,EaseMethods.easeMethodOutQuint);if(_progress>0.5f){_buttonLeaderboard.alpha=_buttonAchievements.alpha=(_progress-0.5f)*2.0f;}
// Progress is reset on entering Open so that the next Close starts its animation from zero.
x=_xPos-_background.width*0.5f;y=_yPos;if(_progress>=1.0f){_state=GooglePlayButtonsTrayStates.Open;_progress=0.0f;}
// The buttons fade over the first half, e.g. progress 0.25 gives 0.5, and Clamp01 holds them at
// zero from 0.5 on. On completion all alphas are forced to zero.
break;case GooglePlayButtonsTrayStates.Disappearing:_progress+=MmmFingersMain.time*3.0f;_background.width=NMMath.Lerp_ease(_backgroundWidthDest,0.0f,_progress,EaseMethods.easeMethodInOutSine);_background.alpha=NMMath.Lerp_ease(1.0f,0.0f,_progress,EaseMethods.easeMethodOutQuint);_buttonLeaderboard.alpha=_buttonAchievements.alpha=Mathf.Clamp01(1.0f-_progress*2.0f);x=_xPos-_background.width*0.5f;y=_yPos;if(_progress>=1.0f){_background.alpha=0.0f;_buttonLeaderboard.alpha=_buttonAchievements.alpha=0.0f;_state=GooglePlayButtonsTrayStates.Closed;_progress=0.0f;}
break;}}
public GooglePlayButtonsTrayStates state {get{return _state;}}}
