// Stand-in for the in-app purchase kit's product entry.
using System;

[Serializable]
public class ProductInfo
{
    public int id;
    public string name;
}
