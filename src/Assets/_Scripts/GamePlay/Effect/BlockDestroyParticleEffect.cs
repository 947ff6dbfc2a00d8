/*
 * Tints two debris particle systems by a block's value. Each power of two from 2 to 4096 has its
 * own inspector-set pair of start colors, one color per system. SetColor uses the absolute value,
 * so zombie blocks with negative values share the colors of the matching positive value. Any other
 * value hides both systems instead.
 */
using UnityEngine;

public class BlockDestroyParticleEffect : MonoBehaviour
{
    /// <summary>
    /// These two particle systems are tinted per value; debris1 gets the _1 color of the matching
    /// pair and debris2 the _2 color.
    /// </summary>
    public ParticleSystem debris1, debris2;

    /// <summary>
    /// Every pair stays white until it is set in the inspector.
    /// </summary>
    public Color color2_1 = Color.white;
    public Color color2_2 = Color.white;

    public Color color4_1 = Color.white;
    public Color color4_2 = Color.white;

    public Color color8_1 = Color.white;
    public Color color8_2 = Color.white;

    public Color color16_1 = Color.white;
    public Color color16_2 = Color.white;

    public Color color32_1 = Color.white;
    public Color color32_2 = Color.white;

    public Color color64_1 = Color.white;
    public Color color64_2 = Color.white;

    public Color color128_1 = Color.white;
    public Color color128_2 = Color.white;

    public Color color256_1 = Color.white;
    public Color color256_2 = Color.white;

    public Color color512_1 = Color.white;
    public Color color512_2 = Color.white;

    public Color color1024_1 = Color.white;
    public Color color1024_2 = Color.white;

    public Color color2048_1 = Color.white;
    public Color color2048_2 = Color.white;

    public Color color4096_1 = Color.white;
    public Color color4096_2 = Color.white;

    public void SetColor(int value)
    {
        // Abs maps a zombie's -8 to 8, so it gets the same colors as a tower of 8.
        value = Mathf.Abs(value);

        // Both systems are switched on up front; only the unmatched-value branch below turns them
        // off again.
        debris1.gameObject.SetActive(true);
        debris2.gameObject.SetActive(true);

        // MainModule is a struct, but its setters write through to the particle system, so setting
        // startColor on these copies changes the live systems.
        ParticleSystem.MainModule mainModule_1 = debris1.main;
        ParticleSystem.MainModule mainModule_2 = debris2.main;

        // Only exact matches count: for example, 6 or 8192 reaches the final else and hides the
        // debris.
        if (value == 2)
        {
            // A MinMaxGradient built from one color gives every particle that fixed start color.
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color2_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color2_2);
        }
        else if(value == 4)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color4_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color4_2);
        }
        else if (value == 8)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color8_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color8_2);
        }
        else if (value == 16)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color16_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color16_2);
        }
        else if (value == 32)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color32_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color32_2);
        }
        else if (value == 64)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color64_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color64_2);
        }
        else if (value == 128)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color128_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color128_2);
        }
        else if (value == 256)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color256_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color256_2);
        }
        else if (value == 512)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color512_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color512_2);
        }
        else if (value == 1024)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color1024_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color1024_2);
        }
        else if (value == 2048)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color2048_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color2048_2);
        }
        else if (value == 4096)
        {
            mainModule_1.startColor = new ParticleSystem.MinMaxGradient(color4096_1);
            mainModule_2.startColor = new ParticleSystem.MinMaxGradient(color4096_2);
        }
        else
        {
            // Values outside the table, including 0 and 1, show no debris at all.
            debris1.gameObject.SetActive(false);
            debris2.gameObject.SetActive(false);
        }
    }
}
