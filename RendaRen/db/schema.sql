-- RendaRen database schema (PostgreSQL): the tables and columns that the app's SQL names. The app sends T-SQL
-- through the backend (stubs/WebService1453), which maps it to PostgreSQL; names are unquoted, so lower case.
-- Text columns are citext: SQL Server's default collation compares case-insensitively (=, LIKE, GROUP BY,
-- ORDER BY), and citext does the same. Lat/Lng are plain text, as the app reads and writes them as strings.
CREATE EXTENSION IF NOT EXISTS citext;

-- The app's distance formula calls radians(lat) on the text columns; '.' and ',' are both read as the decimal
-- separator, '' as NULL. acos_clamped keeps acos' argument in [-1, 1] (rounding can put it just above 1 when
-- a listing lies exactly at the search point); the backend maps the app's acos( to it.
CREATE OR REPLACE FUNCTION radians(text) RETURNS double precision LANGUAGE sql IMMUTABLE
    AS $$ SELECT radians(NULLIF(replace(trim($1), ',', '.'), '')::double precision) $$;
CREATE OR REPLACE FUNCTION acos_clamped(double precision) RETURNS double precision LANGUAGE sql IMMUTABLE
    AS $$ SELECT acos(greatest(-1::double precision, least(1::double precision, $1))) $$;

CREATE TABLE tUsers (
    KayitId        serial PRIMARY KEY,
    AdiSoyadi      citext DEFAULT '',
    EPosta         citext NOT NULL UNIQUE,
    Tel            citext DEFAULT '',
    Pass           citext DEFAULT '',
    Adres          citext DEFAULT '',
    Ilce           citext DEFAULT '',
    PostaKodu      citext DEFAULT '',
    Sehir          citext DEFAULT '',
    Lat            text   DEFAULT '',
    Lng            text   DEFAULT '',
    ProfilResmi    citext DEFAULT '',
    OzelYetki      citext DEFAULT '',          -- 'Ozel' opens the check list
    Durumu         citext DEFAULT 'Pasif',     -- 'Aktif' once activated
    AktivasyonKodu citext DEFAULT '',          -- written by cmd_KayitOl, checked by cmd_HesapAktivasyon
    KayitTarihi    timestamp DEFAULT localtimestamp
);

CREATE TABLE tIlanlar (
    KayitId       serial PRIMARY KEY,
    Baslik        citext DEFAULT '',
    Metin         citext DEFAULT '',
    Fiyat         citext DEFAULT '',
    FiyatVB       citext DEFAULT '',           -- '' or ' VB'
    HSN           citext DEFAULT '',
    TSN           citext DEFAULT '',
    AracMarka     citext DEFAULT '',
    AracModel     citext DEFAULT '',
    AracTip       citext DEFAULT '',
    UrunGrup1     citext DEFAULT '',
    UrunGrup2     citext DEFAULT '',
    UrunMarka     citext DEFAULT '',
    UrunDurumu    citext DEFAULT '',
    UretimDurumu  citext DEFAULT '',
    Teilenummer   citext DEFAULT '',
    AdSoyad       citext DEFAULT '',
    Sehir         citext DEFAULT '',
    Ilce          citext DEFAULT '',
    Adres         citext DEFAULT '',
    PostaKodu     citext DEFAULT '',
    Tel           citext DEFAULT '',
    TelGozuksunMu citext DEFAULT 'Evet',
    Lat           text   DEFAULT '',
    Lng           text   DEFAULT '',
    Resim1        citext DEFAULT '',
    Resim2        citext DEFAULT '',
    Resim3        citext DEFAULT '',
    Resim4        citext DEFAULT '',
    Resim5        citext DEFAULT '',
    KaydedenId    integer DEFAULT 0,
    KayitTarihi   timestamp DEFAULT localtimestamp,
    YayindaMi     citext DEFAULT 'Evet',       -- 'Evet' / 'Hayır'
    Goruntuleme   integer DEFAULT 0
);

CREATE TABLE tFavoriIlanlar (
    KayitId     serial PRIMARY KEY,
    KullaniciId integer DEFAULT 0,
    IlanId      integer DEFAULT 0,
    KayitTarihi timestamp DEFAULT localtimestamp
);

CREATE TABLE tFavoriAracMarkalar (
    KayitId     serial PRIMARY KEY,
    KullaniciId integer DEFAULT 0,
    AracMarka   citext DEFAULT '',
    AracModel   citext DEFAULT '',
    AracTip     citext DEFAULT '',
    KayitTarihi timestamp DEFAULT localtimestamp
);

CREATE TABLE tMesajlar (
    MesajId     serial PRIMARY KEY,
    IlanId      integer DEFAULT 0,
    GondericiId integer DEFAULT 0,
    AliciId     integer DEFAULT 0,
    Mesaj       citext DEFAULT '',
    TarihSaat   timestamp DEFAULT localtimestamp
);

CREATE TABLE tPostaKodlari (
    KayitId   serial PRIMARY KEY,
    PostaKodu citext DEFAULT '',
    Ilce      citext DEFAULT '',
    Sehir     citext DEFAULT '',
    Lat       text   DEFAULT '',
    Lng       text   DEFAULT ''
);

CREATE TABLE tAracMarkalari (
    KayitId serial PRIMARY KEY,
    Marka   citext DEFAULT '',
    Model   citext DEFAULT '',
    Tip     citext DEFAULT '',
    HSNTSN  citext DEFAULT '',                 -- 'HHHH|TTT'
    Icon    citext DEFAULT ''
);

CREATE TABLE tUrunGruplari (
    KayitId serial PRIMARY KEY,
    Grup1   citext DEFAULT '',
    Grup2   citext DEFAULT ''
);

CREATE TABLE tCheckList (
    KayitId        serial PRIMARY KEY,
    TarihSaat      timestamp DEFAULT localtimestamp,
    IsinAdi        citext DEFAULT '',
    Platform       citext DEFAULT '',
    Aciklama       citext DEFAULT '',
    Cevap          citext DEFAULT '',
    CevapTarihSaat timestamp,                  -- NULL until answered
    Sonuc          citext DEFAULT ''
);

CREATE TABLE tLogMobil (
    KayitId       serial PRIMARY KEY,
    TarihSaat     timestamp DEFAULT localtimestamp,
    EPosta        citext DEFAULT '',
    CihazPlatform citext DEFAULT '',
    IMEI          citext DEFAULT '',
    Token         citext DEFAULT '',
    Versiyon      integer DEFAULT 0,
    TelNo         citext DEFAULT '',
    MarkaModel    citext DEFAULT ''
);

CREATE TABLE tHatalarReklam (
    KayitId       serial PRIMARY KEY,
    KullaniciId   integer DEFAULT 0,
    TarihSaat     timestamp DEFAULT localtimestamp,
    HataKodu      integer DEFAULT 0,
    CihazPlatform citext DEFAULT '',
    IMEI          citext DEFAULT '',
    Versiyon      integer DEFAULT 0,
    MarkaModel    citext DEFAULT ''
);
