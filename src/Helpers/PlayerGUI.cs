/*
 * Shows the player's score, coins, gems, lives and power-up counts in text fields chosen by
 * RewardType. It can also spawn particle prefabs on a score set's icon when a value changes. The
 * injected Settings replace the inline default and hold the particle sets, found by description or
 * by reward type. Each enable resets the display through ClearScores, which shows zeros and the
 * starting lives with particles switched off.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Template.Helpers
{
    public class PlayerGUI : MonoBehaviour
    {
        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
            public bool useParticles;

            public List<ParticleSet> particleSets = new List<ParticleSet>();

            public ParticleSet ReturnParticleSet(string description)
            {
                return particleSets.FirstOrDefault(set => set.description == description);
            }

            public ParticleSet ReturnParticleSet(RewardType rewardType)
            {
                return particleSets.FirstOrDefault(set => set.rewardType == rewardType);
            }
        }

        [System.Serializable]
        public class ScoreSet
        {
            public string description;

            public TextMeshProUGUI textMesh;

            public Image icon;

            public Image panel;

            public RewardType rewardType;
        }

        [System.Serializable]
        public class ParticleSet
        {
            public string description;

            public bool enable;

            public GameObject particlePrefab;

            public RewardType rewardType;
        }

        public Image backPanel;

        public List<ScoreSet> scoreSets = new List<ScoreSet>();

        public Settings settings = new Settings();

        /// <summary>
        /// Lives shown by ClearScores; Init changes it but does not refresh the display.
        /// </summary>
        private int startingLives = 2;

        [Inject]
        public void Construct(Settings settings)
        {
            this.settings = settings;
        }

        public void Activate(bool enable)
        {
            gameObject.SetActive(enable);
        }

        void OnEnable()
        {
            ClearScores();
        }

        public void Init(int startingLives)
        {
            this.startingLives = startingLives;
        }

        public void ClearScores()
        {
            // useParticles is switched off for the reset so that zeroing the values spawns no
            // effects, then its earlier value is put back.
            bool useParticles = settings.useParticles;
            settings.useParticles = false;
            UpdateScoresValues(0, 0, 0);
            UpdateScoreSetValue(RewardType.life, startingLives);
            settings.useParticles = useParticles;
        }

        public void UpdateScoresValues(int score, int coins, int gems)
        {
            UpdateScoreSetValue(RewardType.score, score);
            UpdateScoreSetValue(RewardType.coins, coins);
            UpdateScoreSetValue(RewardType.gems, gems);
        }

        /// <summary>
        /// Lives are not part of a RewardSet and are left as they are.
        /// </summary>
        public void UpdateRewardSet(RewardSet rewardSet)
        {
            UpdateScoreSetValue(RewardType.score, rewardSet.score);
            UpdateScoreSetValue(RewardType.coins, rewardSet.coins);
            UpdateScoreSetValue(RewardType.gems, rewardSet.gems);
        }

        public void UpdateLivesTxt(int value)
        {
            UpdateScoreSetValue(RewardType.life, value);

            if (settings.useParticles)
            {
                ParticleSet particleSet = settings.ReturnParticleSet(RewardType.life);

                if (particleSet != null && particleSet.enable)
                {
                    SpawnParticleEffect(RewardType.life);
                }
            }
        }

        /// <summary>
        /// Coin maps to coins, Gem to gems, and every other collectible type to powerUp.
        /// </summary>
        public void UpdateCollectible(CollectibleType collectibleType, int value)
        {
            RewardType rewardType = collectibleType == CollectibleType.Coin ? RewardType.coins :
                                    collectibleType == CollectibleType.Gem ? RewardType.gems :
                                    RewardType.powerUp;

            UpdateScoreSetValue(rewardType, value);
        }

        /// <summary>
        /// The first ScoreSet for the type gets the number, and a type with no ScoreSet is ignored.
        /// An effect spawns only when useParticles is on and the matching particle set exists with
        /// enable set.
        /// </summary>
        public void UpdateScoreSetValue(RewardType rewardType, int value)
        {
            ScoreSet scoreSet = ReturnScoreSet(rewardType);

            if (scoreSet != null)
            {
                scoreSet.textMesh.text = value.ToString();   

                if (settings.useParticles)
                {
                    ParticleSet particleSet = settings.ReturnParticleSet(rewardType);

                    if (particleSet != null && particleSet.enable)
                    {
                        SpawnParticleEffect(scoreSet, particleSet);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike UpdateScoreSetValue, this ignores the particle set's enable flag. With no
        /// ScoreSet for the type, the parent is null and the clone is created without a parent.
        /// </summary>
        public void SpawnParticleEffect(RewardType rewardType)
        {
            ParticleSet particleSet = settings.ReturnParticleSet(rewardType);

            if (particleSet != null)
            {
                Transform parent = RewardSetToTransform(rewardType);

                GameObject particleClone = Instantiate(particleSet.particlePrefab, parent);

                // Local scale is reset to one after parenting, whatever the prefab's own scale.
                particleClone.transform.localScale = Vector3.one;
            }
            else
            {
                Debug.LogWarning("ParticleSet: " + rewardType.ToString() + " missing");
            }
        }

        /// <summary>
        /// Both sets must be non-null, and the particle set must have a prefab.
        /// </summary>
        public void SpawnParticleEffect(ScoreSet scoreSet, ParticleSet particleSet)
        {
            Transform parent = RewardSetToTransform(scoreSet.rewardType);

            GameObject particleClone = Instantiate(particleSet.particlePrefab, parent);

            particleClone.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// The same description is looked up in both the particle sets and the score sets. They
        /// must share names for the effect to land on an icon.
        /// </summary>
        public void SpawnParticleEffect(string description)
        {
            ParticleSet particleSet = settings.ReturnParticleSet(description);

            if (particleSet != null)
            {
                Transform parent = RewardSetToTransform(description);

                GameObject particleClone = Instantiate(particleSet.particlePrefab, parent);

                particleClone.transform.localScale = Vector3.one;
            }
            else
            {
                Debug.LogWarning("ParticleSet: " + description + " missing");
            }
        }

        public void UpdateBackPanel(Sprite sprite)
        {
            Tools.UpdateSprite(backPanel, sprite);
        }

        /// <summary>
        /// A ScoreSet that is found must have its icon assigned.
        /// </summary>
        private Transform RewardSetToTransform(RewardType rewardType)
        {
            ScoreSet set = ReturnScoreSet(rewardType);

            return set != null ? set.icon.transform : null;
        }

        private Transform RewardSetToTransform(string description)
        {
            ScoreSet set = ReturnScoreSet(description);

            return set != null ? set.icon.transform : null;
        }

        public ScoreSet ReturnScoreSet(string description)
        {
            return scoreSets.FirstOrDefault(item => item.description == description);
        }

        public ScoreSet ReturnScoreSet(RewardType rewardType)
        {
            return scoreSets.FirstOrDefault(item => item.rewardType == rewardType);
        }
    }
}
