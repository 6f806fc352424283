/*
 * A singleton notification bar whose slide starts at y equal to half the screen height and ends
 * lower by half the bar's height. AddMessageToQueue takes messages from a pool and queues them,
 * and they are shown one at a time. When no message is active, Update takes the oldest one, fills
 * in the badge and labels, lays out the spacers and computes the slide positions. The active
 * message then eases in, stays for its time, eases out and goes back to the pool. The owner must
 * call Update with the frame time.
 */
using System;using System.Collections.Generic;using UnityEngine;public class MessageBar:FContainer{static MessageBar _instance;ObjectPool<Message>_messagePool=new ObjectPool<Message>(()=>{return new Message();},0);List<Message>_messageQueue=new List<Message>();FSliceSprite _background;FSpacer _spacerMain;FSprite _badge;FSpacer _spacerText;FLabelShadow _labelHeader;FLabelWrap _labelText;Message _message;float _startY;float _endY;public Color headerColor=Color.yellow;public Color textColor=Color.white;MessageBar(){_spacerMain=new FSpacer(FSpacerType.Horizontal);_spacerMain.autoUpdate=false;_spacerMain.marginBottom=Defines.GUI_SPACING;_spacerMain.marginTop=Defines.GUI_SPACING;_background=new FSliceSprite("Blank",Futile.screen.width,100.0f,0.0f,30.0f,0.0f,30.0f);_background.color=Color.black;_background.alpha=0.5f;_spacerMain.AddStaticChild(_background);_badge=new FSprite("Blank");_spacerMain.AddChild(_badge);_spacerText=new FSpacer(FSpacerType.Vertical);_spacerText.autoUpdate=false;_spacerText.spacing=Defines.GUI_SPACING*0.5f;_spacerMain.AddChild(_spacerText);_labelHeader=new FLabelShadow("Font_Small","TEMP");_labelHeader.color=Defines.HEADER_TEXT_COLOR;_labelHeader.anchorX=0.0f;_spacerText.AddChild(_labelHeader);FTextParams txtParams=new FTextParams();txtParams.lineHeightOffset=-7.0f;_labelText=new FLabelWrap("Font_Small","TEMP",Futile.screen.width,txtParams);_labelText.anchorX=0.0f;_spacerText.AddChild(_labelText);}
/// <summary>
/// Clearing the static reference lets the instance getter build a new bar on next access.
/// </summary>
public void Destroy(){RemoveFromContainer();_instance=null;}
/// <summary>
/// A disappearing message counts as not open, though it stays on screen until its slide-out ends.
/// </summary>
public bool IsMessageOpen(){return _message!=null&&(_message.state==MessageStates.Appearing||_message.state==MessageStates.Showing);}
public int GetQueueLength(){return _messageQueue.Count;}
/// <summary>
/// challengeId is cleared explicitly because pooled objects keep their earlier field values; each
/// message shows for 3 time units unless time says otherwise.
/// </summary>
public void AddMessageToQueue(string header,string text,string badgeElement,float badgeScale,float time=3.0f){Message msg=_messagePool.GetObject();msg.header=header;msg.text=text;msg.badgeElement=badgeElement;msg.badgeScale=badgeScale;msg.challengeId=null;msg.time=time;msg.state=MessageStates.Appearing;msg.progress=0.0f;_messageQueue.Add(msg);}
/// <summary>
/// Appearing and disappearing each take a fifth of a time unit, since progress rises at five per
/// unit.
/// </summary>
public void Update(float time){if(_message!=null)
{switch(_message.state)
{case MessageStates.Appearing:_message.progress+=(time*5.0f);y=Mathf.Lerp(_startY,_endY,NMMath.EaseOutSine(_message.progress));if(_message.progress>=1.0f)
{_message.state=MessageStates.Showing;_message.progress=0.0f;}
// Time counts down the display duration, and y is pinned to the end position while the message
// shows.
break;case MessageStates.Showing:_message.time-=time;y=_endY;if(_message.time<=0.0f)
{_message.state=MessageStates.Disappearing;_message.progress=0.0f;}
// When the slide-out ends, the content is detached and the message is pooled; the next Update call
// then takes the following message from the queue.
break;case MessageStates.Disappearing:_message.progress+=(time*5.0f);y=Mathf.Lerp(_endY,_startY,NMMath.EaseInSine(_message.progress));if(_message.progress>=1.0f)
{_spacerMain.RemoveFromContainer();_messagePool.PutObject(_message);_message=null;}
// With no active message, the branch below takes the queue head and limits the text width to the
// screen width minus the badge and three spacings. It left-aligns and raises both labels by 3,
// sizes the background to the laid-out height, and places the text column one spacing right of the
// badge.
break;}}
else
{if(_messageQueue.Count>0)
{_message=_messageQueue[0];_messageQueue.Remove(_message);AddChild(_spacerMain);_badge.SetElementByName(_message.badgeElement);_badge.scale=_message.badgeScale;float textMaxWidth=Futile.screen.width-_badge.width-Defines.GUI_SPACING*3.0f;_labelText.maxLineWidth=textMaxWidth;_labelText.text=_message.text;_labelHeader.text=_message.header;_spacerText.UpdatePositions();_spacerText.width=textMaxWidth;_labelText.x=-_spacerText.width*0.5f;_labelHeader.x=-_spacerText.width*0.5f;_labelText.y+=3.0f;_labelHeader.y+=3.0f;_spacerMain.UpdatePositions();_spacerText.x=_badge.x+_badge.width*0.5f+_spacerText.width*0.5f+Defines.GUI_SPACING;_background.width=Futile.screen.width;_background.height=_spacerMain.height;_startY=Futile.screen.halfHeight;_endY=Futile.screen.halfHeight-_background.height*0.5f;y=_startY;}}}
/// <summary>
/// Created lazily on first access, and again after Destroy.
/// </summary>
public static MessageBar instance{get{if(_instance==null)
_instance=new MessageBar();return _instance;}}
/// <summary>
/// Pooled entry; state and progress drive the per-message animation in Update.
/// </summary>
class Message{public string header;public string text;public string badgeElement;public float badgeScale;public string challengeId;public float time;public MessageStates state;public float progress;}
enum MessageStates{Appearing,Showing,Disappearing}}
