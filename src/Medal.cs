/*
 * Rank and rank-state constants index Medal's static tables: scoreForRank has one entry per rank,
 * and the Cleared entry of rankStatesValues is the collected count used as the progress divisor. A
 * Medal builds its sprites from the rank name. Below Cleared it is dimmed and may show a progress
 * wipe, and it can gain a banner with a capped count. Show starts a delay, then a drop-in that
 * shrinks from three times size while fading in, then fires ray and star particle bursts. Update
 * drives these states and the particle system once it is registered.
 */
using System;using UnityEngine;public class Ranks{public const int Bronze=0;public const int Silver=1;public const int Gold=2;public const int Diamond=3;public const int NrOfRanks=4;}
/// <summary>
/// None is -1 so that it sorts below every valid index; the Medal constructor's checks rankState
/// &lt; 0 and rankState &lt; Cleared rely on this order.
/// </summary>
public class Rank_States{public const int None=-1;public const int Once=0;public const int Cleared=1;public const int Complete=2;public const int NrOfRankStates=3;}
/// <summary>
/// The rank picks the atlas element name, e.g. Gold gives "Medal_Gold", which the medal, its shadow
/// and any progress wipe all share.
/// </summary>
public class Medal:FSpacer{public static int[]scoreForRank={250,500,750,1000};public static int[]rankStatesValues={1,100,250};ParticleSystems _particleSystem;FContainer _particleLayerBottom;FContainer _particleLayerTop;FSprite _medalShadow;FSprite _medal;FRadialWipeSprite _medalProgress;int _rank;MedalStates _state;float _progress;float _scaleSource;float _scaleDest;float _delayTime;float _orgX;float _orgY;float _shakeTime;public Medal(int rank,int rankState):base(FSpacerType.Vertical){_rank=rank;string typeString="Medal_";switch(rank){case Ranks.Bronze:typeString+="Bronze";break;case Ranks.Silver:typeString+="Silver";break;case Ranks.Gold:typeString+="Gold";break;case Ranks.Diamond:typeString+="Diamond";break;}
// The bottom particle layer is added before the shadow and medal so its bursts draw beneath them;
// the black shadow sits 3 right and 3 down at 15% alpha.
_particleLayerBottom=new FContainer();AddStaticChild(_particleLayerBottom);_medalShadow=new FSprite(typeString);_medalShadow.color=Color.black;_medalShadow.alpha=0.15f;_medalShadow.x=3;_medalShadow.y=-3;AddStaticChild(_medalShadow);_medal=new FSprite(typeString);AddChild(_medal);if(rankState<0)
{_medal.color=Color.black;_medal.shader=FShader.SolidColored;}
// Below Cleared the medal is dimmed (black with no rank state) and, if some have been collected, a
// radial wipe shows progress toward the Cleared count, e.g. 40 of 100 shows 40%.
_particleLayerTop=new FContainer();AddChild(_particleLayerTop);UpdatePositions();if(rankState<Rank_States.Cleared)
{uint collected=Stats.instance.medalsCollected[rank];float perc=(float)collected/rankStatesValues[Rank_States.Cleared];_medal.color=rankState<0?Color.black:Defines.COLOR_STATS_DARK;if(collected>0&&perc<=1.0f)
{_medalProgress=new FRadialWipeSprite(typeString,true,0.0f,perc);_medalProgress.x=_medal.x;_medalProgress.y=_medal.y;_medalProgress.alpha=0.6f;AddStaticChild(_medalProgress);FLabel label=new FLabel("Font_Small",String.Format("{0}%",(int)Mathf.Round(perc*100.0f)));label.x=_medal.x;label.y=_medal.y;AddStaticChild(label);}}
// In Idle, Update does nothing until Show is called.
_state=MedalStates.Idle;_progress=0.0f;}
/// <summary>
/// None and Once share the plain banner; Cleared and Complete each have their own element.
/// </summary>
public void AddBanner(uint collected,int rankState){string typeString="Medal_Banner";switch(rankState){case Rank_States.None:case Rank_States.Once:break;case Rank_States.Cleared:typeString="Medal_Banner_Cleared";break;case Rank_States.Complete:typeString="Medal_Banner_Complete";break;}
// The count is capped at 999 and formatted with group separators. The label is moved to the back
// first and the banner second, so the banner ends up rearmost with the count just above it.
FSprite banner=new FSprite(typeString);banner.x=banner.width*0.15f;banner.y=-banner.height*0.5f;AddStaticChild(banner);collected=collected>999?999:collected;FLabel count=new FLabel("Font",collected.ToString("#,##0"));count.alpha=0.8f;count.scale=0.7f;count.x=banner.x-2;count.y=banner.y-7;count.rotation=73.0f;AddStaticChild(count);count.MoveToBack();banner.MoveToBack();}
/// <summary>
/// The current scale is saved as the drop target before the medal is blown up to 3 and made
/// transparent. The particle system is created once and then reused.
/// </summary>
public void Show(float delay){_delayTime=delay;_state=MedalStates.Delay;_progress=0.0f;_scaleSource=3.0f;_scaleDest=scale;alpha=0.0f;scale=_scaleSource;ListenForUpdate(Update);if(_particleSystem==null)
{_particleSystem=new ParticleSystems(32,8);}}
/// <summary>
/// Creates the particle system itself if Show has not already done so.
/// </summary>
public void Sparkle(){if(_particleSystem==null)
{_particleSystem=new ParticleSystems(32,8);}
// The sparkle radius is half the medal width, and the last argument is the rank plus one, e.g. 4
// for Diamond.
ParticleEmitter emitterSparkle=_particleSystem.AddParticleEmitter("Sparkle",_particleLayerTop);Effects.InitEmitter_Medal_Sparkle(emitterSparkle,Vector2.zero,_medal.width*0.5f,_rank+1);ListenForUpdate(Update);}
/// <summary>
/// Delay accumulates time up to the delay passed to Show, then queues the award sound 0.35 later
/// and switches to Dropping.
/// </summary>
public void Update(){switch(_state){case MedalStates.Idle:break;case MedalStates.Delay:_progress+=MmmFingersMain.time;if(_progress>=_delayTime)
{SoundPlayer.instance.PlaySoundDelayed("Medal_Awarded",0.35f);_state=MedalStates.Dropping;_progress=0.0f;}
// Dropping lasts a third of a unit: alpha eases out from 0 to 1 while scale eases in from 3 to the
// saved scale. On completion both snap to their targets, additive ray and star bursts fire in the
// bottom layer, and the position is saved as the shake origin with a 0.25 shake time.
break;case MedalStates.Dropping:_progress+=MmmFingersMain.time*3.0f;alpha=NMMath.Lerp_ease(0.0f,1.0f,_progress,EaseMethods.easeMethodOutCubic);scale=NMMath.Lerp_ease(_scaleSource,_scaleDest,_progress,EaseMethods.easeMethodInCubic);if(_progress>=1.0f)
{_state=MedalStates.Done;_progress=0.0f;scale=_scaleDest;alpha=1.0f;ParticleEmitter emitterRays=_particleSystem.AddParticleEmitter("Rays",_particleLayerBottom);emitterRays.shader=FShader.Additive;Effects.InitEmitter_Medal_Halo_Blast(emitterRays,Vector2.zero,1.75f);ParticleEmitter emitterStar=_particleSystem.AddParticleEmitter("Star",_particleLayerBottom);emitterStar.shader=FShader.Additive;Effects.InitEmitter_Medal_Star_Blast(emitterStar,Vector2.zero,_medal.width*0.65f);_orgX=x;_orgY=y;_shakeTime=0.25f;}
// Shake jitters the position by up to 2 units each frame until _shakeTime passes, then restores
// the saved origin and returns to Done.
break;case MedalStates.Shake:_progress+=MmmFingersMain.time;if(_progress<_shakeTime)
{x=_orgX+NMRandom.Range(-2.0f,2.0f);y=_orgY+NMRandom.Range(-2.0f,2.0f);}
else
{x=_orgX;y=_orgY;_state=MedalStates.Done;_progress=0.0f;}
break;case MedalStates.Done:break;}
// Particles keep updating in every state once the system exists, so bursts play out after the
// medal settles.
if(_particleSystem!=null)
_particleSystem.Update(MmmFingersMain.time,0.0f,0.0f);}
public MedalStates state {get{return _state;}}
public float progress {get{return _progress;}}}
