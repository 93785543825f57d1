/*
 * Builds a radial chart of _nbParts segments around this transform, each with a fill image and a
 * title, then lets callers colour, title and fill a segment by index. Init must run first; it
 * allocates both arrays and creates one prefab copy per part, so SetPart and RefreshPart need an
 * index below _nbParts. SetPart picks the colour from fixed index groups, and RefreshPart sets
 * Image.fillAmount.
 */
using System.Runtime.ConstrainedExecution;
using CyneTor.Helper;
using CyneTor.Tool;
using UnityEngine;
using UnityEngine.UI;

public class RadialChartWidget : MonoBehaviour
{
    
  //--------------------------------ATTRIBUTES--------------------------------//

  [SerializeField] private int _nbParts;
  [SerializeField] private int _radius;
  [SerializeField] private int _titleDistance;
  [SerializeField] private GameObject _partPrefab;
  
  private Image[] _parts;
  private CustomText[] _titles;
  
  
  //--------------------------------PUBLIC METHODS--------------------------------//
  
        //INIT
        public void Init()
        {
            _parts = new Image[_nbParts];
            _titles = new CustomText[_nbParts];

            RectTransform tempRect_a;
            RectTransform tempRect_b;
            
            Vector3 tempTurn = Vector3.zero;
            // This is integer division, so the gap is truncated. For example, 7 parts give a 51°
            // gap, and the last part sits at 306°. If _nbParts is 0, this throws
            // DivideByZeroException.
            float gap = (360 / _nbParts);
            Vector2 tempForward = Vector2.zero;

            for (int i = 0; i < _nbParts; i++)
            {
                
                tempTurn.z = i * gap;
                
                // The direction is the part's rotation plus 90°, so part 0 points straight up at
                // (0,1). With 6 parts, part 1 is at 60°, which gives direction 150°, about (-0.87,
                // 0.5).
                tempForward = new Vector2(Mathf.Cos((tempTurn.z + 90) * Mathf.Deg2Rad),Mathf.Sin((tempTurn.z + 90) * Mathf.Deg2Rad)).normalized;

                
                tempRect_a = Instantiate(_partPrefab).GetComponent<RectTransform>();
                tempRect_a.localEulerAngles = tempTurn;
                tempRect_a.SetParent(transform);
                tempRect_a.localScale = Vector3.one;
                // Each part is placed _radius units from the centre along its direction.
                tempRect_a.localPosition = tempForward * _radius;

                // The prefab must have at least two Images in child order. The first becomes a
                // white background, and the second is the fill image kept in _parts.
                Image[] temp = tempRect_a.GetComponentsInChildren<Image>();

                temp[0].color = CustomColorHelper.TILE_WHITE;
                _parts[i] = temp[1];
                _titles[i] = tempRect_a.GetComponentInChildren<CustomText>();
                
                tempRect_b = (RectTransform)_titles[i].transform;
                // The title pivot is set by direction: parts on the left pivot on their right
                // edge, parts on the right on their left edge, and parts at the top or bottom on
                // their bottom or top edge. The ±0.1 cutoff makes near-vertical directions count
                // as top or bottom. For example, with 6 parts, part 0 (x≈0, y=1) gets LowerCenter.
                if (tempForward.x < -0.1f)
                {
                    tempRect_b.pivot = new Vector2(1f, 0.5f);
                    _titles[i].alignment = TextAnchor.MiddleCenter;
                }
                else if (tempForward.x > 0.1f)
                {
                    tempRect_b.pivot = new Vector2(0f, 0.5f);
                    _titles[i].alignment = TextAnchor.MiddleCenter;
                }
                else if (tempForward.y > 0)
                {
                    _titles[i].alignment = TextAnchor.LowerCenter;
                    tempRect_b.pivot = new Vector2(0.5f, 0f);
                }
                else
                {
                    _titles[i].alignment = TextAnchor.UpperCenter;
                    tempRect_b.pivot = new Vector2(0.5f, 1f);
                }

                // The title is pushed _titleDistance along its part's local up axis, which points
                // outward.
                tempRect_b.anchoredPosition = new Vector2(0, _titleDistance);
                
                // Cancels the parent's rotation so the title text stays upright.
                tempRect_b.localEulerAngles = -tempRect_b.parent.localEulerAngles;


            }
          
          
        }
          
        //SET PART
        public void SetPart(int partNum, string title)
        {
            // Colours the part by its index group before setting its title.
            _parts[partNum].color = GetPartColor(partNum);
            _titles[partNum].text = title;
        }
        
        //REFRESH PART
        public void RefreshPart(int partNum, float fillValue)
        {
            // Image clamps fillAmount to 0..1.
            _parts[partNum].fillAmount = fillValue;
        }
        
        //------PRIVATE----//
        
        private Color GetPartColor(int partNumber)
        {
            // Parts 0–1 use SOLDIER_DAMAGE, 2–3 SOLDIER_SUPPORT, 4–5 SOLDIER_TANKINESS, and 6 or
            // more PUR_WHITE.
            if (partNumber < 2)
            {
                return CustomColorHelper.SOLDIER_DAMAGE;
            }    
            else if (partNumber < 4)
            {
                return CustomColorHelper.SOLDIER_SUPPORT;
            }
            else if (partNumber < 6)
            {
                return CustomColorHelper.SOLDIER_TANKINESS;
            }

            return CustomColorHelper.PUR_WHITE;
        }

}
