using UnityEngine;

//제일 중심이 되는 root page

public class Page : PageAbstract
{
}
