/*
 * One-shot switch. The first Player entering the trigger sinks this object by 0.3 with an elastic
 * bounce. timeMove seconds later, switchGate rises by 10 over 1.5 s with snapping on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class SlideGate : MonoBehaviour
{
public GameObject switchGate;
public float timeMove;

bool bandIfCheck;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

private void OnTriggerEnter(Collider other) {
    // bandIfCheck latches, so later entries do nothing.
    if(other.gameObject.tag == "Player" && !bandIfCheck){
        bandIfCheck = true;
        
transform.DOLocalMoveY(transform.position.y - 0.3f,0.5f).SetEase(Ease.OutElastic);
StartCoroutine(movingGateCoroutine());



    }
}


    IEnumerator movingGateCoroutine (){
        yield return new WaitForSeconds(timeMove);
         switchGate.transform.DOLocalMoveY(switchGate.transform.position.y + 10,1.5f,true).SetEase(Ease.OutQuint,1f,-1f);
    }

}
