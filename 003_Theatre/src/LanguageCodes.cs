using System;
using System.ComponentModel;

namespace Theatre
{
    /// <summary>
    /// Enum containing international language codes.
    /// </summary>
    public enum LanguageCodes
    {
        // ISO 639-1 language codes for International Languages
        /// <summary>Null</summary>
        [Description("Null")]
        _null = 0,

        /// <summary>Abkhazian</summary>
        [Description("Abkhazian")]
        _ab = 1,

        /// <summary>Avestan</summary>
        [Description("Avestan")]
        _ae = 2,

        /// <summary>Afrikaans</summary>
        [Description("Afrikaans")]
        _af = 3,

        /// <summary>Akan</summary>
        [Description("Akan")]
        _ak = 4,

        /// <summary>Amharic</summary>
        [Description("Amharic")]
        _am = 5,

        /// <summary>Aragonese</summary>
        [Description("Aragonese")]
        _an = 6,

        /// <summary>Arabic</summary>
        [Description("Arabic")]
        _ar = 7,

        /// <summary>Assamese</summary>
        [Description("Assamese")]
        _as = 8,

        /// <summary>Avaric</summary>
        [Description("Avaric")]
        _av = 9,

        /// <summary>Aymara</summary>
        [Description("Aymara")]
        _ay = 10,

        /// <summary>Azerbaijani</summary>
        [Description("Azerbaijani")]
        _az = 11,

        /// <summary>Bashkir</summary>
        [Description("Bashkir")]
        _ba = 12,

        /// <summary>Belarusian</summary>
        [Description("Belarusian")]
        _be = 13,

        /// <summary>Bulgarian</summary>
        [Description("Bulgarian")]
        _bg = 14,

        /// <summary>Bihari languages</summary>
        [Description("Bihari languages")]
        _bh = 15,

        /// <summary>Bislama</summary>
        [Description("Bislama")]
        _bi = 16,

        /// <summary>Bambara</summary>
        [Description("Bambara")]
        _bm = 17,

        /// <summary>Bengali; Bangla</summary>
        [Description("Bengali")]
        _bn = 18,

        /// <summary>Tibetan</summary>
        [Description("Tibetan")]
        _bo = 19,

        /// <summary>Breton</summary>
        [Description("Breton")]
        _br = 20,

        /// <summary>Bosnian</summary>
        [Description("Bosnian")]
        _bs = 21,

        /// <summary>Catalan; Valencian</summary>
        [Description("Catalan")]
        _ca = 22,

        /// <summary>Chechen</summary>
        [Description("Chechen")]
        _ce = 24,

        /// <summary>Chamorro</summary>
        [Description("Chamorro")]
        _ch = 25,

        /// <summary>Corsican</summary>
        [Description("Corsican")]
        _co = 26,

        /// <summary>Cree</summary>
        [Description("Cree")]
        _cr = 27,

        /// <summary>Czech</summary>
        [Description("Czech")]
        _cs = 28,

        /// <summary>Church Slavic; Old Slavonic; Church Slavonic; Old Bulgarian; Old Church Slavonic</summary>
        [Description("Church Slavic")]
        _cu = 29,

        /// <summary>Chuvash</summary>
        [Description("Chuvash")]
        _cv = 34,

        /// <summary>Welsh</summary>
        [Description("Welsh")]
        _cy = 35,

        /// <summary>Danish</summary>
        [Description("Danish")]
        _da = 36,

        /// <summary>German</summary>
        [Description("German")]
        _de = 37,

        /// <summary>Dhivehi; Divehi; Maldivian</summary>
        [Description("Dhivehi")]
        _dv = 38,

        /// <summary>Dzongkha</summary>
        [Description("Dzongkha")]
        _dz = 41,

        /// <summary>Ewe</summary>
        [Description("Ewe")]
        _ee = 42,

        /// <summary>Greek, Modern (1453-)</summary>
        [Description("Greek, Modern (1453-)")]
        _el = 43,

        /// <summary>English</summary>
        [Description("English")]
        _en = 44,

        /// <summary>Esperanto</summary>
        [Description("Esperanto")]
        _eo = 45,

        /// <summary>Castilian</summary>
        [Description("Castilian")]
        _es = 46,

        /// <summary>Estonian</summary>
        [Description("Estonian")]
        _et = 48,

        /// <summary>Basque</summary>
        [Description("Basque")]
        _eu = 49,

        /// <summary>Persian</summary>
        [Description("Persian")]
        _fa = 50,

        /// <summary>Fulah</summary>
        [Description("Fulah")]
        _ff = 51,

        /// <summary>Finnish</summary>
        [Description("Finnish")]
        _fi = 52,

        /// <summary>Fijian</summary>
        [Description("Fijian")]
        _fj = 53,

        /// <summary>Faroese</summary>
        [Description("Faroese")]
        _fo = 54,

        /// <summary>French</summary>
        [Description("French")]
        _fr = 55,

        /// <summary>Western Frisian</summary>
        [Description("Western Frisian")]
        _fy = 56,

        /// <summary>Irish</summary>
        [Description("Irish")]
        _ga = 57,

        /// <summary>Gaelic; Scottish Gaelic</summary>
        [Description("Gaelic")]
        _gd = 58,

        /// <summary>Galician</summary>
        [Description("Galician")]
        _gl = 60,

        /// <summary>Guarani</summary>
        [Description("Guarani")]
        _gn = 61,

        /// <summary>Gujarati</summary>
        [Description("Gujarati")]
        _gu = 62,

        /// <summary>Manx</summary>
        [Description("Manx")]
        _gv = 63,

        /// <summary>Hausa</summary>
        [Description("Hausa")]
        _ha = 64,

        /// <summary>Hebrew</summary>
        [Description("Hebrew")]
        _he = 65,

        /// <summary>Hindi</summary>
        [Description("Hindi")]
        _hi = 66,

        /// <summary>Hiri Motu</summary>
        [Description("Hiri Motu")]
        _ho = 67,

        /// <summary>Croatian</summary>
        [Description("Croatian")]
        _hr = 68,

        /// <summary>Haitian; Haitian Creole</summary>
        [Description("Haitian")]
        _ht = 69,

        /// <summary>Hungarian</summary>
        [Description("Hungarian")]
        _hu = 71,

        /// <summary>Armenian</summary>
        [Description("Armenian")]
        _hy = 72,

        /// <summary>Herero</summary>
        [Description("Herero")]
        _hz = 73,

        /// <summary>Interlingua (International Auxiliary Language Association)</summary>
        [Description("Interlingua (International Auxiliary Language Association)")]
        _ia = 74,

        /// <summary>Indonesian</summary>
        [Description("Indonesian")]
        _id = 75,

        /// <summary>Interlingue; Occidental</summary>
        [Description("Interlingue")]
        _ie = 76,

        /// <summary>Igbo</summary>
        [Description("Igbo")]
        _ig = 78,

        /// <summary>Nuosu; Sichuan Yi</summary>
        [Description("Nuosu")]
        _ii = 79,

        /// <summary>Inupiaq</summary>
        [Description("Inupiaq")]
        _ik = 81,

        /// <summary>Ido</summary>
        [Description("Ido")]
        _io = 82,

        /// <summary>Icelandic</summary>
        [Description("Icelandic")]
        _is = 83,

        /// <summary>Italian</summary>
        [Description("Italian")]
        _it = 84,

        /// <summary>Inuktitut</summary>
        [Description("Inuktitut")]
        _iu = 85,

        /// <summary>Japanese</summary>
        [Description("Japanese")]
        _ja = 86,

        /// <summary>Javanese</summary>
        [Description("Javanese")]
        _jv = 87,

        /// <summary>Georgian</summary>
        [Description("Georgian")]
        _ka = 88,

        /// <summary>Kongo</summary>
        [Description("Kongo")]
        _kg = 89,

        /// <summary>Kikuyu; Gikuyu</summary>
        [Description("Gikuyu")]
        _ki = 90,

        /// <summary>Kuanyama; Kwanyama</summary>
        [Description("Kuanyama")]
        _kj = 92,

        /// <summary>Kazakh</summary>
        [Description("Kazakh")]
        _kk = 94,

        /// <summary>Greenlandic; Kalaallisut</summary>
        [Description("Greenlandic")]
        _kl = 95,

        /// <summary>Central Khmer</summary>
        [Description("Central Khmer")]
        _km = 97,

        /// <summary>Kannada</summary>
        [Description("Kannada")]
        _kn = 98,

        /// <summary>Korean</summary>
        [Description("Korean")]
        _ko = 99,

        /// <summary>Kanuri</summary>
        [Description("Kanuri")]
        _kr = 100,

        /// <summary>Kashmiri</summary>
        [Description("Kashmiri")]
        _ks = 101,

        /// <summary>Kurdish</summary>
        [Description("Kurdish")]
        _ku = 102,

        /// <summary>Komi</summary>
        [Description("Komi")]
        _kv = 103,

        /// <summary>Cornish</summary>
        [Description("Cornish")]
        _kw = 104,

        /// <summary>Kirghiz; Kyrgyz</summary>
        [Description("Kirghiz")]
        _ky = 105,

        /// <summary>Latin</summary>
        [Description("Latin")]
        _la = 107,

        /// <summary>Luxembourgish; Letzeburgesch</summary>
        [Description("Letzeburgesch")]
        _lb = 108,

        /// <summary>Ganda</summary>
        [Description("Ganda")]
        _lg = 110,

        /// <summary>Limburgan; Limburger; Limburgish</summary>
        [Description("Limburgan")]
        _li = 111,

        /// <summary>Lingala</summary>
        [Description("Lingala")]
        _ln = 114,

        /// <summary>Lao</summary>
        [Description("Lao")]
        _lo = 115,

        /// <summary>Lithuanian</summary>
        [Description("Lithuanian")]
        _lt = 116,

        /// <summary>Luba-Katanga</summary>
        [Description("Luba-Katanga")]
        _lu = 117,

        /// <summary>Latvian</summary>
        [Description("Latvian")]
        _lv = 118,

        /// <summary>Malagasy</summary>
        [Description("Malagasy")]
        _mg = 119,

        /// <summary>Marshallese</summary>
        [Description("Marshallese")]
        _mh = 120,

        /// <summary>Maori</summary>
        [Description("Maori")]
        _mi = 121,

        /// <summary>Macedonian</summary>
        [Description("Macedonian")]
        _mk = 122,

        /// <summary>Malayalam</summary>
        [Description("Malayalam")]
        _ml = 123,

        /// <summary>Mongolian</summary>
        [Description("Mongolian")]
        _mn = 124,

        /// <summary>Marathi</summary>
        [Description("Marathi")]
        _mr = 125,

        /// <summary>Malay</summary>
        [Description("Malay")]
        _ms = 126,

        /// <summary>Maltese</summary>
        [Description("Maltese")]
        _mt = 127,

        /// <summary>Burmese</summary>
        [Description("Burmese")]
        _my = 128,

        /// <summary>Nauru</summary>
        [Description("Nauru")]
        _na = 129,

        /// <summary>Bokmal, Norwegian; Norwegian Bokmal</summary>
        [Description("Bokmål, Norwegian")]
        _nb = 130,

        /// <summary>Ndebele, North; North Ndebele</summary>
        [Description("Ndebele, North")]
        _nd = 132,

        /// <summary>Nepali</summary>
        [Description("Nepali")]
        _ne = 134,

        /// <summary>Ndonga</summary>
        [Description("Ndonga")]
        _ng = 135,

        /// <summary>Dutch; Flemish</summary>
        [Description("Dutch")]
        _nl = 136,

        /// <summary>Norwegian Nynorsk; Nynorsk, Norwegian</summary>
        [Description("Norwegian Nynorsk")]
        _nn = 138,

        /// <summary>Norwegian</summary>
        [Description("Norwegian")]
        _no = 140,

        /// <summary>Ndebele, South; South Ndebele</summary>
        [Description("Ndebele, South")]
        _nr = 141,

        /// <summary>Navaho; Navajo</summary>
        [Description("Navaho")]
        _nv = 143,

        /// <summary>Chichewa; Chewa; Nyanja</summary>
        [Description("Chewa")]
        _ny = 145,

        /// <summary>Occitan (post 1500); Provencal</summary>
        [Description("Occitan (post 1500)")]
        _oc = 148,

        /// <summary>Ojibwa</summary>
        [Description("Ojibwa")]
        _oj = 149,

        /// <summary>Oromo</summary>
        [Description("Oromo")]
        _om = 150,

        /// <summary>Oriya</summary>
        [Description("Oriya")]
        _or = 151,

        /// <summary>Ossetian; Ossetic</summary>
        [Description("Ossetian")]
        _os = 152,

        /// <summary>Panjabi; Punjabi</summary>
        [Description("Panjabi")]
        _pa = 154,

        /// <summary>Pali</summary>
        [Description("Pali")]
        _pi = 156,

        /// <summary>Polish</summary>
        [Description("Polish")]
        _pl = 157,

        /// <summary>Pushto; Pashto</summary>
        [Description("Pashto")]
        _ps = 158,

        /// <summary>Portuguese</summary>
        [Description("Portuguese")]
        _pt = 160,

        /// <summary>Quechua</summary>
        [Description("Quechua")]
        _qu = 161,

        /// <summary>Romansh</summary>
        [Description("Romansh")]
        _rm = 162,

        /// <summary>Rundi</summary>
        [Description("Rundi")]
        _rn = 163,

        /// <summary>Romanian; Moldavian; Moldovan</summary>
        [Description("Moldavian")]
        _ro = 164,

        /// <summary>Russian</summary>
        [Description("Russian")]
        _ru = 167,

        /// <summary>Kinyarwanda</summary>
        [Description("Kinyarwanda")]
        _rw = 168,

        /// <summary>Sanskrit</summary>
        [Description("Sanskrit")]
        _sa = 169,

        /// <summary>Sardinian</summary>
        [Description("Sardinian")]
        _sc = 170,

        /// <summary>Sindhi</summary>
        [Description("Sindhi")]
        _sd = 171,

        /// <summary>Northern Sami</summary>
        [Description("Northern Sami")]
        _se = 172,

        /// <summary>Sango</summary>
        [Description("Sango")]
        _sg = 173,

        /// <summary>Sinhala; Sinhalese</summary>
        [Description("Sinhala")]
        _si = 174,

        /// <summary>Slovak</summary>
        [Description("Slovak")]
        _sk = 176,

        /// <summary>Slovenian</summary>
        [Description("Slovenian")]
        _sl = 177,

        /// <summary>Samoan</summary>
        [Description("Samoan")]
        _sm = 178,

        /// <summary>Shona</summary>
        [Description("Shona")]
        _sn = 179,

        /// <summary>Somali</summary>
        [Description("Somali")]
        _so = 180,

        /// <summary>Albanian</summary>
        [Description("Albanian")]
        _sq = 181,

        /// <summary>Serbian</summary>
        [Description("Serbian")]
        _sr = 182,

        /// <summary>Swati</summary>
        [Description("Swati")]
        _ss = 183,

        /// <summary>Sotho, Southern</summary>
        [Description("Sotho, Southern")]
        _st = 184,

        /// <summary>Sundanese</summary>
        [Description("Sundanese")]
        _su = 185,

        /// <summary>Swedish</summary>
        [Description("Swedish")]
        _sv = 186,

        /// <summary>Swahili</summary>
        [Description("Swahili")]
        _sw = 187,

        /// <summary>Tamil</summary>
        [Description("Tamil")]
        _ta = 188,

        /// <summary>Telugu</summary>
        [Description("Telugu")]
        _te = 189,

        /// <summary>Tajik</summary>
        [Description("Tajik")]
        _tg = 190,

        /// <summary>Thai</summary>
        [Description("Thai")]
        _th = 191,

        /// <summary>Tigrinya</summary>
        [Description("Tigrinya")]
        _ti = 192,

        /// <summary>Turkmen</summary>
        [Description("Turkmen")]
        _tk = 193,

        /// <summary>Tagalog</summary>
        [Description("Tagalog")]
        _tl = 194,

        /// <summary>Tswana</summary>
        [Description("Tswana")]
        _tn = 195,

        /// <summary>Tonga (Tonga Islands)</summary>
        [Description("Tonga (Tonga Islands)")]
        _to = 196,

        /// <summary>Turkish</summary>
        [Description("Turkish")]
        _tr = 197,

        /// <summary>Tsonga</summary>
        [Description("Tsonga")]
        _ts = 198,

        /// <summary>Tatar</summary>
        [Description("Tatar")]
        _tt = 199,

        /// <summary>Twi</summary>
        [Description("Twi")]
        _tw = 200,

        /// <summary>Tahitian</summary>
        [Description("Tahitian")]
        _ty = 201,

        /// <summary>Uighur; Uyghur</summary>
        [Description("Uighur")]
        _ug = 202,

        /// <summary>Ukrainian</summary>
        [Description("Ukrainian")]
        _uk = 204,

        /// <summary>Urdu</summary>
        [Description("Urdu")]
        _ur = 205,

        /// <summary>Uzbek</summary>
        [Description("Uzbek")]
        _uz = 206,

        /// <summary>Venda</summary>
        [Description("Venda")]
        _ve = 207,

        /// <summary>Vietnamese</summary>
        [Description("Vietnamese")]
        _vi = 208,

        /// <summary>Volapuk</summary>
        [Description("Volapük")]
        _vo = 209,

        /// <summary>Walloon</summary>
        [Description("Walloon")]
        _wa = 210,

        /// <summary>Wolof</summary>
        [Description("Wolof")]
        _wo = 211,

        /// <summary>Xhosa</summary>
        [Description("Xhosa")]
        _xh = 212,

        /// <summary>Yiddish</summary>
        [Description("Yiddish")]
        _yi = 213,

        /// <summary>Yoruba</summary>
        [Description("Yoruba")]
        _yo = 214,

        /// <summary>Chuang; Zhuang</summary>
        [Description("Chuang")]
        _za = 215,

        /// <summary>Chinese</summary>
        [Description("Chinese")]
        _zh = 217,

        /// <summary>Zulu</summary>
        [Description("Zulu")]
        _zu = 218,
    }
}
