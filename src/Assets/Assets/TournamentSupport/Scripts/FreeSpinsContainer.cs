/*
 * Shows a free-spins count beside the spin button and turns a sparkle effect on or off to match
 * it. The constructor stores the container, its label and a sparkle object, which may be null.
 * Each call to setFreeSpins writes the count to the label and shows or hides the container. It
 * also starts or stops the sparkles' particle emission. If no sparkle object was supplied, the
 * first call loads one from a prefab, and later calls reuse it. setPosition ignores its argument.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia {
    public class FreeSpinsContainer : IFreeSpinsContainer {

        private GameObject _freeSpinsContainer;
        private GameObject _sparksOnFreeSpinsContainer;
        private tk2dTextMesh _freeSpinsAmountLabel;

        public FreeSpinsContainer(GameObject freeSpinsContainer, GameObject SparkelsOnFreeSpinsContainer, tk2dTextMesh freeSpinsAmount) {
            _freeSpinsContainer = freeSpinsContainer;
            _sparksOnFreeSpinsContainer = SparkelsOnFreeSpinsContainer;
            _freeSpinsAmountLabel = freeSpinsAmount;
        }

        public void setPosition(Vector3 position) {
            // does absolutely nothing, because this type of free spins container is instantiated anyway at the spin button
        }

        public void setFreeSpins(int freeSpins) {

            // Runs only while no sparkle object exists, so a prefab instance is made at most once.
            // It is then kept in the field for every later call.
            if(_sparksOnFreeSpinsContainer == null) {
                _sparksOnFreeSpinsContainer = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Effect/SparkelsOnFreeSpinsContainer"));

                GameObject freeSpinsContainer = _freeSpinsContainer;
                // The sparkles become a sibling of the container, sharing its parent and scale.
                // They sit 0.1 lower on z; for example, a container at z 5 puts them at z 4.9.
                _sparksOnFreeSpinsContainer.gameObject.transform.parent = freeSpinsContainer.gameObject.transform.parent;
                _sparksOnFreeSpinsContainer.gameObject.transform.position = new Vector3(freeSpinsContainer.gameObject.transform.position.x, freeSpinsContainer.gameObject.transform.position.y, freeSpinsContainer.gameObject.transform.position.z - 0.1f);
                _sparksOnFreeSpinsContainer.gameObject.transform.localScale = freeSpinsContainer.gameObject.transform.localScale;

            }

            _freeSpinsAmountLabel.text = freeSpins.ToString();

            // Zero or negative counts hide the container. Because the sparkles are a sibling
            // rather than a child, hiding the container does not reach them, so their emission is
            // switched off separately.
            if(freeSpins > 0) {
                _freeSpinsContainer.SetActive(true);
                // enable particle emission
                foreach (ParticleSystem system in _sparksOnFreeSpinsContainer.GetComponentsInChildren<ParticleSystem>()) {
                    system.enableEmission = true;
                }
            }
            else {
                _freeSpinsContainer.SetActive(false);
                // disable particle emission
                foreach (ParticleSystem system in _sparksOnFreeSpinsContainer.GetComponentsInChildren<ParticleSystem>()) {
                    system.enableEmission = false;
                }
            }
        }
    }
}
