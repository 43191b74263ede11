/*
 * Shows and hides a level-cleared banner by tweening its widget alpha through
 * LevelClearedGUIScript and playing or stopping particle systems. showBanner fades in, starts the
 * sparkles and can fire the confetti pair. hideBanner fades out and stops only the confetti.
 */
using UnityEngine;

using LORNEREX;

public class LevelClearedBannerScript : MonoBehaviour
{
	public LevelClearedGUIScript levelClearedGuiScript;
	
	public UIWidget bannerWidget;
	public UIButton launchFireSprayButton;
	
	public ParticleSystem raisingSparkles;
	public ParticleSystem fireSprayParticles;
	public Animation fireSprayAnimation;
	public ParticleSystem shootingConfettiParticles;
	public ParticleSystem fallingConfettiParticles;
	
	public void showBanner(float time, bool launchFirespray) {
        // Alpha is reset only for an inactive banner, so one already showing tweens from its
        // current alpha instead of blinking out.
        if (bannerWidget.gameObject.activeSelf == false) {
            bannerWidget.gameObject.SetActive(true);
            bannerWidget.alpha = 0f;
        }
		levelClearedGuiScript.tweenAlpha(bannerWidget.gameObject, time, 1f, false, UITweener.Method.EaseIn);
        launchFireSprayButton.defaultColor = Color.white;

        raisingSparkles.Play();
		
		if (launchFirespray) {this.launchFireSpray();}
	}
	
	public void launchFireSpray() {
		shootingConfettiParticles.Play();
		fallingConfettiParticles.Play();
	}
	
	public void hideBanner(float time) {
		levelClearedGuiScript.tweenAlpha(bannerWidget.gameObject, time, 0f, false, UITweener.Method.EaseOut);

        shootingConfettiParticles.Stop();
		fallingConfettiParticles.Stop();
	} //hides banner
}
