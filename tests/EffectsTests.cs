/*
 * Drives the menu and game scenes through simulated time with Wait and checks effects by their
 * values at set moments: the menu's fade, title pulse and scrolling backdrop, the game camera and
 * attack indicator, heal-over-time particles, and SimplePool's spawning, reuse and destruction.
 * Most checks sample a value partway through a cycle to see it moving, then again at the cycle's
 * end to see it settle.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Jobs 14 and 17: panels, effects and the object pool.</summary>
public class EffectsTests : Play
{
    [Fact]
    public void MenuFadePulseAndScrollRunTheirCycles()
    {
        Image fade = Find<Fade>().GetComponent<Image>();
        Transform title = Find<Pulse>().transform;
        Scroll scroll = Find<Scroll>();
        SpriteRenderer front = scroll.transform.GetChild(0).GetComponent<SpriteRenderer>();
        // From the scene's start, at 0.5 s the fade and pulse are midway, at 1.5 s the fade is
        // done and the title is at its peak scale of 1.1, and at 2.25 s the scale is between
        // again.
        Wait(0.5f);
        Assert.InRange(fade.color.a, 0.1f, 0.9f);
        Assert.InRange(title.localScale.x, 1.01f, 1.09f);
        Wait(1f);
        Assert.Equal(0f, fade.color.a);
        Assert.Equal(1.1f, title.localScale.x, 3);
        Wait(0.75f);
        Assert.InRange(title.localScale.x, 1.01f, 1.09f);

        Assert.InRange(scroll.transform.position.x, -2f, -1.3f);
        // The backdrop reaches -20 at 30.75 s, its front child fades during the next half second,
        // it is back at 0 by 31.85 s, and its own sprite is fully opaque by 32.85 s.
        Wait(28.5f);
        Assert.Equal(-20f, scroll.transform.position.x, 3);
        Wait(0.5f);
        Assert.InRange(front.color.a, 0.1f, 0.9f);
        Wait(0.6f);
        Assert.Equal(0f, scroll.transform.position.x);
        Wait(1f);
        Assert.Equal(1f, scroll.GetComponent<SpriteRenderer>().color.a);
    }

    [Fact]
    public void AShortFadeAndPulseStillReachTheirEnds()
    {
        Find<Fade>().fadeTime = 0.5f;
        Find<Pulse>().lerpTime = 1f;
        // 0.97 s is past the end of the 0.5 s fade but just under the 1 s lerpTime, so the pulse
        // is checked to two places only.
        Wait(0.97f);
        Assert.Equal(0f, Find<Fade>().GetComponent<Image>().color.a);
        Assert.Equal(1.1f, Find<Pulse>().transform.localScale.x, 2);
    }

    [Fact]
    public void GameCameraScalesTheIndicatorsPulseAndParticlesExpire()
    {
        GameManager gm = StartGame();
        Assert.Equal(7.5f, Camera.main.orthographicSize);
        Assert.Equal(-0.25f, Camera.main.transform.position.y);
        Assert.Equal(0.5f, gm.partyMembers[1].attackBar.transform.position.y);

        PauseEnemies(gm);
        AttackIndicator indicator = gm.attackIndicators[0].GetComponent<AttackIndicator>();
        // The indicator lands 0.5 below the given point, so y 2 becomes 1.5.
        indicator.SetNewPos(new Vector3(-3f, 2f, 0f));
        Assert.Equal(1.5f, indicator.transform.position.y);
        Wait(0.5f);
        Assert.InRange(indicator.GetComponent<Image>().color.a, 0.1f, 0.9f);
        Wait(0.55f);
        Assert.Equal(1f, indicator.GetComponent<Image>().color.a, 1);
        Wait(0.5f);
        Assert.InRange(indicator.GetComponent<Image>().color.a, 0.1f, 0.9f);
        indicator.HideIndicator();
        Assert.False(indicator.GetComponent<Image>().enabled);

        gm.HealOverTimePartyMember(0, 3);
        Assert.Equal(1, Active("HealOverTimeParticle(Clone)"));
        Wait(0.45f);
        Assert.Equal(1, Active("HealOverTimeParticle(Clone)"));
        // Five ticks a second apart, a particle every half second, each living one second.
        Wait(6.2f);
        Assert.Equal(0, Active("HealOverTimeParticle(Clone)"));
    }

    [Fact]
    public void ThePoolReusesDespawnedObjectsPreloadsAndDestroysStrangers()
    {
        GameManager gm = StartGame();
        GameObject prefab = gm.partyMembers[0].DOTobject;
        GameObject first = SimplePool.Spawn(prefab, new Vector3(1f, 2f, 0f), Quaternion.identity);
        Assert.True(first.activeSelf);
        Assert.Equal(2f, first.transform.position.y);
        // Despawn only deactivates a pooled object, so the next Spawn of that prefab returns the
        // same instance instead of a clone.
        first.Despawn();
        Assert.False(first.activeSelf);
        Assert.Same(first, SimplePool.Spawn(prefab, Vector2.zero, Quaternion.identity));

        int clones = Host.Objects.Count;
        // Preload adds two inactive clones, and the next two spawns take those instead of making
        // more, so the count stays at clones + 2.
        SimplePool.Preload(prefab, 2);
        Assert.Equal(clones + 2, Host.Objects.Count);
        SimplePool.Spawn(prefab, Vector2.zero, Quaternion.identity);
        SimplePool.Spawn(prefab, Vector2.zero, Quaternion.identity);
        Assert.Equal(clones + 2, Host.Objects.Count);

        // An object that no pool made is destroyed by Despawn, which shows one 1/30 s frame later
        // when the object tests false.
        GameObject stranger = new GameObject("Stranger");
        stranger.Despawn();
        Wait(1f / 30f);
        Assert.False(stranger);
    }
}
