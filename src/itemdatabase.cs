/*
 * Builds two lookup tables and exposes them through the static d. items maps a fixed integer index
 * to a prefab, and categories holds category objects built from int lists. ItemInit copies each
 * inspector-assigned prefab field into its numbered slot, fills spare slots with gerror, and takes
 * slots 128 and 129 from an AirPlaneSpawnScript on this object or a parent. CategoryInit then
 * builds the categories, and CustomStuff runs last, once both arrays exist.
 */
using UnityEngine;

public partial class itemdatabase : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake, so reading it before this component has woken gives whatever it held
    /// before, null at first; with several instances it ends up pointing at the last one to wake.
    /// </summary>
    public static itemdatabase d;
        //Items//
        public GameObject gerror; //0

        public GameObject gcar01; // 1
        public GameObject gcar01full; // 2
        public GameObject gcar01fldoor; // 3
        public GameObject gcar01frdoor; // 4
        public GameObject gcar01rldoor; // 5
        public GameObject gcar01rrdoor; // 6
        public GameObject gcar01frontbumper; // 7
        public GameObject gcar01rearbumper; // 8
        public GameObject gcar01hood; // 9
        public GameObject gcar01trunk; // 10
        public GameObject gcar01engine; // 11
        public GameObject gcar01coolant; // 12
        public GameObject gcar01kmh; // 13
        public GameObject gcar01kesztyutarto; // 14

        public GameObject gcar02; // 15
        public GameObject gcar02full; // 16
        public GameObject gcar02fldoor; // 17
        public GameObject gcar02frdoor; // 18
        public GameObject gcar02rldoor; // 19
        public GameObject gcar02rrdoor; // 20
        public GameObject gcar02frontbumper; // 21
        public GameObject gcar02rearbumper; // 22
        public GameObject gcar02hood; // 23
        public GameObject gcar02trunk; // 24
        public GameObject gcar02engine; // 25
        public GameObject gcar02coolant; // 26
        public GameObject gcar02kmh; // 27
        public GameObject gcar02kesztyutarto; // 28

        public GameObject gcar03; // 29
        public GameObject gcar03full; // 30
        public GameObject gcar03fldoor; // 31
        public GameObject gcar03frdoor; // 32
        public GameObject gcar03frontbumper; // 33
        public GameObject gcar03rearbumper; // 34
        public GameObject gcar03hood; // 35
        public GameObject gcar03trunk; // 36
        public GameObject gcar03engine; // 37
        public GameObject gcar03kmh; // 38

        public GameObject gradio01; // 39

        public GameObject gcar01frontmirror; // 40
        public GameObject gcar01leftmirror; // 41
        public GameObject gcar01rightmirror; // 42

        public GameObject gmediumwheel01felni; // 43
        public GameObject gmediumwheel01tire; // 44
        public GameObject gmediumwheel01hubcap; // 45
        public GameObject gmediumwheel01full; // 46
        public GameObject gmediumwheel01felnigumi; // 47

        public GameObject gmediumroundheadlight; // 48

        public GameObject gnapellenzo01left; // 49
        public GameObject gnapellenzo01right; // 50

        public GameObject gtowinghook; // 51

        public GameObject gutanfuto; // 52
        public GameObject gutanfutofull; // 53

        public GameObject gattachable01; // 54
        public GameObject gattachable02; // 55
        public GameObject gattachable03; // 56
        public GameObject gattachable04; // 57
        public GameObject gattachable05; // 58
        public GameObject gattachable06; // 59

        public GameObject goilcan; // 60

        public GameObject gleszivocso; // 61

        public GameObject gbox01; // 62

        public GameObject gkatana; // 63
        public GameObject gmagnum; // 64

        public GameObject gsulyzo01; // 65

        public GameObject glamp01; // 66

        public GameObject gbeergib01; // 67
        public GameObject gbeergib02; // 68
        public GameObject gcactigib01; // 69
        public GameObject gbarrel; // 70
        public GameObject gbeer; // 71

        public GameObject ggascan; // 72
        public GameObject ggep01; // 73
        public GameObject gcigi; // 74
        public GameObject ggold; // 75
        public GameObject gbbgunammo; //76
        public GameObject glegycsapo; // 77
        public GameObject gbbgun; // 78
        public GameObject gmagazin01; // 79
        public GameObject ggazpalack; // 80
        public GameObject graklap; // 81
        public GameObject grubberwoman; // 82
        public GameObject gszifon; // 83
        public GameObject gturd; // 84
        public GameObject gbinoculars; // 85
        public GameObject gbucket; // 86
        public GameObject gdeszka01;  // 87
        public GameObject gdeszka02;  // 88
        public GameObject gbed01; // 89
        public GameObject gkezdolevel; // 90
        public GameObject gtrophy01; // 91

        public GameObject gpumpkin; // 92

        public GameObject gAttachable07; // 93
        public GameObject gSzanko; // 94

        public GameObject gcandyCane; // 95

        public GameObject gsnowalso; // 96
        public GameObject gsnowbalkez; // 97
        public GameObject gsnowfazek; // 98
        public GameObject gsnowfazekmerges; // 99
        public GameObject gsnowfej; // 100
        public GameObject gsnowfejmerges; // 101
        public GameObject gsnowfelso; // 102
        public GameObject gsnowsopru; // 103
        public GameObject gsnowzombikez; // 104
        public GameObject gsnowball; // 105
        public GameObject gsnowwall; // 106

        public GameObject gchristmastree; // 107

        public GameObject gdiszstar; // 108
        public GameObject gdiszgomb01; // 109
        public GameObject gdiszgomb02; // 110
        public GameObject gdiszhabkarika; // 111
        public GameObject gdiszszaloncukor; // 112
        public GameObject gdiszzokni; // 113
        public GameObject gdiszgyertya; // 114
        public GameObject glinzer; // 115

        public GameObject gpresent1; // 116
        public GameObject gpresent2; // 117

        public GameObject gbigwheel; // 118
        public GameObject gkeeponturning; // 119
        public GameObject gbigwheelfull; // 120

        public GameObject gbus; // 121
        public GameObject gbuslamp; // 122
        public GameObject gbusengine; // 123
        public GameObject gbusnyil; // 124

        public GameObject gpolip; // 125

    /// <summary>
    /// Length 137, slots 0 to 136, every one assigned by ItemInit; some prefabs sit in more than
    /// one slot, so an index always maps to one prefab but a prefab may map to several indices.
    /// </summary>
    public GameObject[] items;
    /// <summary>
    /// Holds 70 slots, but only indices 0 to 44 are assigned, and 21 is skipped, so slot 21 and
    /// slots 45 to 69 stay null.
    /// </summary>
    public category[] categories;

    /// <summary>
    /// The order matters: items must exist before CategoryInit and CustomStuff run, since both run
    /// after it in this same call.
    /// </summary>
    void Awake() {
        // Assigned before the tables are built, so d is already set while ItemInit, CategoryInit
        // and CustomStuff run, even though its arrays are still being filled.
        d = this;
        
        ItemInit();
        CategoryInit();
        CustomStuff();
    }

    /// <summary>
    /// Rebuilds the array from scratch on every call, so calling it again picks up any prefab
    /// fields changed since the last call.
    /// </summary>
    public void ItemInit() {
        // The length must grow when a new field and slot are added; writing items[137] with this
        // size throws IndexOutOfRangeException.
        items = new GameObject[137];
        // Slot 0 holds gerror, which is reused below to fill slots 126, 127 and 130 to 132, so
        // those indices all resolve to the same prefab.
        items[0] = gerror;
        items[1] = gcar01;
        items[2] = gcar01full;
        items[3] = gcar01fldoor;
        items[4] = gcar01frdoor;
        items[5] = gcar01rldoor;
        items[6] = gcar01rrdoor;
        items[7] = gcar01frontbumper;
        items[8] = gcar01rearbumper;
        items[9] = gcar01hood;
        items[10] = gcar01trunk;
        items[11] = gcar01engine;
        items[12] = gcar01coolant;
        items[13] = gcar01kmh;
        items[14] = gcar01kesztyutarto;

        items[15] = gcar02;
        items[16] = gcar02full;
        items[17] = gcar02fldoor;
        items[18] = gcar02frdoor;
        items[19] = gcar02rldoor;
        items[20] = gcar02rrdoor;
        items[21] = gcar02frontbumper;
        items[22] = gcar02rearbumper;
        items[23] = gcar02hood;
        items[24] = gcar02trunk;
        items[25] = gcar02engine;
        items[26] = gcar02coolant;
        items[27] = gcar02kmh;
        items[28] = gcar02kesztyutarto;

        items[29] = gcar03;
        items[30] = gcar03full;
        items[31] = gcar03fldoor;
        items[32] = gcar03frdoor;
        items[33] = gcar03frontbumper;
        items[34] = gcar03rearbumper;
        items[35] = gcar03hood;
        items[36] = gcar03trunk;
        items[37] = gcar03engine;
        items[38] = gcar03kmh;

        items[39] = gradio01;

        items[40] = gcar01frontmirror;
        items[41] = gcar01leftmirror;
        items[42] = gcar01rightmirror;

        items[43] = gmediumwheel01felni;
        items[44] = gmediumwheel01tire;
        items[45] = gmediumwheel01hubcap;
        items[46] = gmediumwheel01full;
        items[47] = gmediumwheel01felnigumi;

        items[48] = gmediumroundheadlight;

        items[49] = gnapellenzo01left;
        items[50] = gnapellenzo01right;

        items[51] = gtowinghook;

        items[52] = gutanfuto;
        items[53] = gutanfutofull;
        
        items[54] = gattachable01;
        items[55] = gattachable02;
        items[56] = gattachable03;
        items[57] = gattachable04;
        items[58] = gattachable05;
        items[59] = gattachable06;

        items[60] = goilcan;
        
        items[61] = gleszivocso;

        items[62] = gbox01;

        items[63] = gkatana;
        items[64] = gmagnum;

        items[65] = gsulyzo01;
        items[66] = glamp01;

        items[67] = gbeergib01;
        items[68] = gbeergib02;
        items[69] = gcactigib01;
        items[70] = gbarrel;
        items[71] = gbeer;
        items[72] = ggascan;
        items[73] = ggep01;
        items[74] = gcigi;
        items[75] = ggold;
        items[76] = gbbgunammo;

        items[77] = glegycsapo;
        items[78] = gbbgun;
        items[79] = gmagazin01;
        items[80] = ggazpalack;
        items[81] = graklap;
        items[82] = grubberwoman;
        items[83] = gszifon;
        items[84] = gturd;
        
        items[85] = gbinoculars;
        items[86] = gbucket;
        items[87] = gdeszka01;
        items[88] = gdeszka02;
        items[89] = gbed01;
        items[90] = gkezdolevel;
        items[91] = gtrophy01;

        items[92] = gpumpkin;

        items[93] = gAttachable07;
        items[94] = gSzanko;

        items[95] = gcandyCane;

        items[96] = gsnowalso;
        items[97] = gsnowbalkez;
        items[98] = gsnowfazek;
        items[99] = gsnowfazekmerges;
        items[100] = gsnowfej;
        items[101] = gsnowfejmerges;
        items[102] = gsnowfelso;
        items[103] = gsnowsopru;
        items[104] = gsnowzombikez;
        items[105] = gsnowball;
        items[106] = gsnowwall;

        items[107] = gchristmastree;

        items[108] = gdiszstar;
        items[109] = gdiszgomb01;
        items[110] = gdiszgomb02;
        items[111] = gdiszhabkarika;
        items[112] = gdiszszaloncukor;
        items[113] = gdiszzokni;
        items[114] = gdiszgyertya;
        items[115] = glinzer;

        items[116] = gpresent1;
        items[117] = gpresent2;

        items[118] = gbigwheel;
        items[119] = gkeeponturning;
        items[120] = gbigwheelfull;

        items[121] = gbus;
        items[122] = gbuslamp;
        items[123] = gbusengine;
        items[124] = gbusnyil;

        items[125] = gpolip;

        // Slots 126 and 127 get no prefab of their own; any index listed in a category that lands
        // here resolves to gerror.
        items[126] = gerror;
        items[127] = gerror;
        // GetComponentInParent searches this GameObject first, then its parents; if none has an
        // AirPlaneSpawnScript the call returns null, the member access throws, and the rest of
        // ItemInit and the later Awake steps do not run. AirPlanePrefab also needs at least two
        // entries, and since .gameObject is read, its elements are components rather than
        // GameObjects.
        items[128] = gameObject.GetComponentInParent<AirPlaneSpawnScript>().AirPlanePrefab[0].gameObject;
        items[129] = gameObject.GetComponentInParent<AirPlaneSpawnScript>().AirPlanePrefab[1].gameObject;

        // Slots 130 to 132 are also gerror, so category lists that name 130 or 131 resolve to
        // gerror.
        items[130] = gerror;
        items[131] = gerror;
        items[132] = gerror;

		// Slots 133 to 136 repeat earlier prefabs: 133 is the same as 121, 134 as 15, 135 as 25,
		// 136 as 27. A search for gcar02 by reference, such as Array.IndexOf, finds 15 before 134.
		items[133] = gbus;
        items[134] = gcar02;
        items[135] = gcar02engine;
        items[136] = gcar02kmh;
    }

    /// <summary>
    /// Each category gets an int list plus one or two flags. In every list flagged true, each value
    /// is the index of an assigned categories slot; for example, categories[5] lists 3 and 4, both
    /// built here. The other lists match items indices instead.
    /// </summary>
    public void CategoryInit() {
        // Sized well past the highest index used, 44; slots left unassigned are null, not empty
        // categories.
        categories = new category[70];
        // The flag true goes with lists whose values are categories slots, here 1 and 2, both
        // built on the next two lines.
        categories[0] = new category(new int[]{1,2}, true);
        // Read against items, 1, 15 and 29 are gcar01, gcar02 and gcar03, and 126 is a gerror
        // slot. Each three-argument list groups the same part across the car prefabs, for example
        // 7, 21 and 33 for the three front bumpers.
        categories[1] = new category(new int[]{1,15,29,126}, false, true);
        // 127 appears three times, so the list holds seven entries, and the duplicates are kept as
        // written; 94 here is gSzanko.
        categories[2] = new category(new int[]{2,16,30,94,127,127,127}, false, true);
        categories[3] = new category(new int[]{3,5,17,19,31}, false, true);
        categories[4] = new category(new int[]{4,6,18,20,32}, false, true);
        categories[5] = new category(new int[]{3,4}, true);
        categories[6] = new category(new int[]{7,21,33}, false, true);
        categories[7] = new category(new int[]{8,22,34}, false, true);
        categories[8] = new category(new int[]{6,7}, true);
        categories[9] = new category(new int[]{9,23,35}, false, true);
        categories[10] = new category(new int[]{10,24,36}, false, true);
        categories[11] = new category(new int[]{9,10}, true);
        categories[12] = new category(new int[]{41}, false);
        categories[13] = new category(new int[]{42}, false);
        categories[14] = new category(new int[]{40}, false);
        categories[15] = new category(new int[]{12,13,14}, true);
        categories[16] = new category(new int[]{49}, false);
        categories[17] = new category(new int[]{50}, false);
        categories[18] = new category(new int[]{16,17}, true);
        // Category 21 is never assigned between 20 and 22, so that slot stays null.
        categories[19] = new category(new int[]{43}, false);
        categories[20] = new category(new int[]{44}, false);
        categories[22] = new category(new int[]{47}, false);
        categories[23] = new category(new int[]{46}, false);
        categories[24] = new category(new int[]{23,22,20,19}, true);
        categories[25] = new category(new int[]{40,39}, true);
        categories[26] = new category(new int[]{12,26}, false, true);
        categories[27] = new category(new int[]{79}, false);
        categories[28] = new category(new int[]{14,28}, false, true);
        categories[29] = new category(new int[]{39}, false);
        // Assigned before 30, which only changes statement order; each line writes its own slot,
        // so the finished array is the same either way.
        categories[31] = new category(new int[]{13,27,38}, false, true);
        // 48 and 122 are gmediumroundheadlight and gbuslamp, one list spanning both sets of parts.
        categories[30] = new category(new int[]{48,122}, false);
        categories[32] = new category(new int[]{76,74,95}, false);
        // 15, 18, 30, 31 and 39 are all assigned category slots, including categories[15], which
        // itself lists the category slots 12, 13 and 14.
        categories[33] = new category(new int[]{15,18,30,31,39}, true);
        categories[34] = new category(new int[]{28,27,29,39}, true);
        categories[35] = new category(new int[]{32,33,34,39}, true);
        categories[36] = new category(new int[]{84,95}, false);
        categories[37] = new category(new int[]{11,25,37,123,131}, false, true);
        // 94, gSzanko, is listed twice here and also appears in categories[2], so one item can
        // belong to several categories.
        categories[38] = new category(new int[]{52,53,94,94}, false);
        categories[39] = new category(new int[]{95,108,109,110,111,112,113,114,115}, false);
        categories[40] = new category(new int[]{54,55,56,57,59,93,125}, false);
		// Every value here, 40, 42, 43, 36, 44, 37, 26 and 24, is a categories slot assigned in
		// this method, including 42 to 44 further down.
		categories[41] = new category(new int[]{40,42,43,36,44,37,26,24}, true);
        // Assigned before 42; 130 appears three times and 131 twice, and both are gerror slots in
        // items.
        categories[43] = new category(new int[]{113,114,61,76,78,75,85,69,73,66,65,83,77,63,92,64,124,130,130,130,131,131}, false);
        categories[42] = new category(new int[]{72,60,71}, false);
        // The last slot assigned; categories[45] onward remain null.
        categories[44] = new category(new int[]{116,117}, false);
    }
}
