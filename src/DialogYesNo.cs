/*
 * Builds a confirmation dialog over a darkened background. A vertical spacer stacks a header, a
 * text label wrapped at three quarters of the screen width, and a row of up to two buttons; a
 * nine-slice backdrop is then sized to the laid-out spacer and sent behind it. If the yes or no
 * text is null or empty, that button is skipped. Button listeners are attached only in Opened. The
 * release handler records the pressed button's data ("Yes" or "No"), starts the hide animation and
 * detaches both listeners.
 */
using System;using UnityEngine;public class DialogYesNo:Dialog{FSliceSprite _dialog;FLabelShadow _header;FLabelWrap _text;FButton _buttonNo;FButton _buttonYes;public DialogYesNo(string header,string text,string yes,string no):base("DialogYesNo"){_darkenBackground=true;_darkenColor=Defines.DIALOG_DARKEN_COLOR;FSpacer spacer=new FSpacer(FSpacerType.Vertical);spacer.spacing=Defines.GUI_SPACING;spacer.marginTop=spacer.marginBottom=spacer.marginLeft=spacer.marginRight=Defines.GUI_SPACING*2.0f;AddChild(spacer);_header=Effects.CreateHeader(header);spacer.AddChild(_header);_text=new FLabelWrap("Font",text,Futile.screen.halfWidth*1.5f);_text.color=Defines.TEXT_COLOR;spacer.AddChild(_text);FSpacer spacerButtons=new FSpacer(FSpacerType.Horizontal);spacerButtons.spacing=Defines.GUI_SPACING;spacerButtons.marginTop=spacerButtons.marginBottom=Defines.GUI_SPACING;spacer.AddChild(spacerButtons);if(no!=null&&!no.Equals(String.Empty))
{_buttonNo=Effects.CreateBigButton("Button_Red",no);_buttonNo.data="No";spacerButtons.AddChild(_buttonNo);}
// As with the No button, a null or empty label leaves _buttonYes null, and both handlers check for
// that before touching it.
if(yes!=null&&!yes.Equals(String.Empty))
{_buttonYes=Effects.CreateBigButton("Button_Green",yes);_buttonYes.data="Yes";spacerButtons.AddChild(_buttonYes);}
// The inner row must be laid out before the outer spacer, and both before the backdrop reads
// spacer.width and spacer.height, because the backdrop size and FitToScreen use those measured
// values.
spacerButtons.UpdatePositions();spacer.UpdatePositions();_dialog=new FSliceSprite("Dialog",spacer.width,spacer.height,20,20,20,20);AddChild(_dialog);_dialog.MoveToBack();FitToScreen(spacer.height);}
/// <summary>
/// Unsubscribing both buttons after the first release keeps further taps from reaching this handler
/// while the dialog hides.
/// </summary>
void HandleButtonRelease(FButton button){Hide(DialogAnimations.GrowShrinkAlpha);_lastPressedButtonData=button.data;if(_buttonYes!=null)
_buttonYes.SignalRelease-=HandleButtonRelease;if(_buttonNo!=null)
_buttonNo.SignalRelease-=HandleButtonRelease;}
/// <summary>
/// Subscribing here rather than in the constructor pairs with the removal in HandleButtonRelease.
/// </summary>
public override void Opened(){if(_buttonYes!=null)
_buttonYes.SignalRelease+=HandleButtonRelease;if(_buttonNo!=null)
_buttonNo.SignalRelease+=HandleButtonRelease;base.Opened();}}
