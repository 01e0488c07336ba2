using UnityEngine;

/// <summary>
/// Computes the base reward for a level. The standard value grows as a power of the level number.
/// An unranked run then scales it by medal, and a ranked run by a factor that falls as the level
/// nears the mode's level count.
/// </summary>
public class MissionBaseReward {

    private int nuvTotalLvls;
	
    private int valorRewardStandard = 2000;	
    private float multiplicadorScore = 0.012f;
    private float valorBronce = 0.85f;
    private float valorOro = 1.15f;

    public int ValorRewardStandard {
        get { return valorRewardStandard; }
        set { valorRewardStandard = value; }
    }

    public int CalcBaseScore(int pNumLvl, ePrize tipoMedalla, bool unranked) {
        //dificultad y formulacion 
        nuvTotalLvls = Game.Instance.MissionManager.GetMaxMissionNumber(Game.Instance.MissionManager.MissionInfo.MissionType);

       
        int nuvActual = pNumLvl + 1;

        float scoreTemporal = 0f;

        scoreTemporal = valorRewardStandard;

        //la base score debe aumentar en cada nuvel lvl exponencialmente
        if(nuvActual > 1)
        	scoreTemporal = Mathf.Pow(valorRewardStandard, 1 + (multiplicadorScore * (nuvActual - 1)));

        if (unranked) {
            // Silver has no case, so it keeps the unscaled value.
            switch (tipoMedalla) {
                case ePrize.bronze:
                    scoreTemporal *= valorBronce;
                    break;
                case ePrize.gold:
                    scoreTemporal *= valorOro;
                    break;
            }
        } else {
            scoreTemporal *= valorOro;
            float numMax = (float)nuvActual / (float)nuvTotalLvls;
            // For example, level index 0 of 10 ranked: 2000 × 1.15 = 2300, then × (0.72 − 0.37 ×
            // 0.1 = 0.683) ≈ 1570.9, truncated to 1570.
            scoreTemporal *= (0.72f - (0.37f * numMax));
            
        }

        return (int)scoreTemporal;
    }
}
