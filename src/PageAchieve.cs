/*
 * Shows the achievement list with a row for each of 38 achievements. Start fills every row before
 * the base fade-in begins. Update scrolls the list from the keyboard once IsOK allows input.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PageAchieve : PageAbstract
{
    public const int ACHIEVE_NUM = 38;

    public UnityEngine.GameObject [] m_gAchieve = new GameObject[ACHIEVE_NUM];
    public ScrollRect m_ScrollRect;
    public Text m_Text;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        // Rows are filled before base.Start, so the page is complete when its fade-in begins.
        Menu();
        base.Start();
    }

    public override void Update()
    {
        base.Update();

        if (!IsOK())
            return;

        if(Input.GetKeyDown(KeyCode.PageUp))
        {
            // PageUp and PageDown move 6/28 of the normalized scroll range, and the arrow keys
            // move 1/28. The result is clamped to 0..1, where 1 is the top.
            m_ScrollRect.verticalNormalizedPosition += 6.0f / 28;
            if (m_ScrollRect.verticalNormalizedPosition > 1)
                m_ScrollRect.verticalNormalizedPosition = 1;
        }

        if (Input.GetKeyDown(KeyCode.PageDown))
        {
            m_ScrollRect.verticalNormalizedPosition -= 6.0f / 28;
            if (m_ScrollRect.verticalNormalizedPosition < 0)
                m_ScrollRect.verticalNormalizedPosition = 0;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            m_ScrollRect.verticalNormalizedPosition += 1.0f / 28;
            if (m_ScrollRect.verticalNormalizedPosition > 1)
                m_ScrollRect.verticalNormalizedPosition = 1;
        }

        if(Input.GetKeyDown(KeyCode.DownArrow))
        {
            m_ScrollRect.verticalNormalizedPosition -= 1.0f / 28;
            if (m_ScrollRect.verticalNormalizedPosition < 0)
                m_ScrollRect.verticalNormalizedPosition = 0;
        }
    }

    //use number
    void Menu()
    {
        m_Touch.CheckAchieve();

        // Maps each row, in display order, to an achievement id. The ids are 1 to 38, each used
        // once, and the last row uses ACHIEVE_NUM as its id.
        int[] index = new int[]
        {
            32, 33, 34, 8,
            28, 9, 11, 10, 12,
            17, 18, 19, 20,
            13, 14, 15, 16,
            24, 25, 26,
            21, 22, 23, 27,
            29, 30, 31,

            5, 6,
            7,

            1, 2, 3, 4,

            35, 36, 37,
            ACHIEVE_NUM
        };

        int n = 0;
        for (int i = 0; i < ACHIEVE_NUM; i++)
        {
            AchieveNode node = m_gAchieve[i].GetComponent<AchieveNode>();

            node.text[0].text = m_Touch.GetAchieveText(index[i]);
            node.text[1].text = m_Touch.GetRewardText(index[i]);

            // The reward image is only turned on here, for rows that have reward text.
            if (node.text[1].text.Length > 0)
            {
                node.image[0].enabled = true;
            }

            int pass = m_Touch.GetAchievePass(index[i]);
            int num = m_Touch.GetAchieveNum(index[i]);

            // For example, pass 3 of num 5 shows "3/5" and sets the slider to 0.6.
            node.text[2].text = pass.ToString() + "/" + num.ToString();
            node.slider.value = (float)pass / num;

            if (m_Touch.IsAchieve(index[i]))
            {
                node.image[1].enabled = true;
                n++;
            }
        }

        // n counts the completed rows; 12 completed shows "12/38".
        m_Text.text = n.ToString() + "/38";
    }
}
